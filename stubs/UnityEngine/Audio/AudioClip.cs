// Stand-in for Unity's AudioClip: interleaved float samples with channels and frequency; a WAV file
// (PCM 8/16/24/32-bit or 32-bit float) loads into one.
using System;
using System.Text;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        internal float[] data;
        readonly int channelCount, sampleRate;

        AudioClip(string name, int lengthSamples, int channels, int frequency)
        {
            this.name = name;
            channelCount = channels;
            sampleRate = frequency;
            data = new float[(long)lengthSamples * channels];
        }

        public int channels { get { return channelCount; } }
        public int frequency { get { return sampleRate; } }
        public int samples { get { return data.Length / channelCount; } }

        /// <summary>
        /// stream is ignored in this stub, and every clip keeps all its samples in memory.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            if (lengthSamples <= 0 || channels <= 0 || frequency <= 0)
            {
                Debug.LogError("AudioClip.Create: length, channels and frequency must be larger than 0");
                return null;
            }
            return new AudioClip(name, lengthSamples, channels, frequency);
        }

        // Fills `buffer` with interleaved samples starting at sample frame offsetSamples, wrapping at the end.
        public bool GetData(float[] buffer, int offsetSamples)
        {
            if (buffer == null || offsetSamples < 0) return false;
            int n = data.Length, start = (int)((long)offsetSamples * channelCount % n);
            for (int i = 0; i < buffer.Length; i++) buffer[i] = data[(start + i) % n];
            return true;
        }

        internal float Sample(long frame, int channel)
        {
            return data[frame * channelCount + Math.Min(Math.Max(channel, 0), channelCount - 1)];
        }

        // Parses a RIFF/WAVE file; null if it is not one this reads.
        internal static AudioClip LoadWav(byte[] bytes, string name)
        {
            if (bytes == null || bytes.Length < 12 || Encoding.ASCII.GetString(bytes, 0, 4) != "RIFF" || Encoding.ASCII.GetString(bytes, 8, 4) != "WAVE")
                return null;
            int format = 0, channels = 0, rate = 0, bits = 0, dataAt = -1, dataLen = 0;
            for (int p = 12; p + 8 <= bytes.Length;)
            {
                string id = Encoding.ASCII.GetString(bytes, p, 4);
                int len = BitConverter.ToInt32(bytes, p + 4);
                if (len < 0) return null;
                int body = p + 8;
                if (id == "fmt " && len >= 16 && body + 16 <= bytes.Length)
                {
                    format = BitConverter.ToUInt16(bytes, body);
                    channels = BitConverter.ToUInt16(bytes, body + 2);
                    rate = BitConverter.ToInt32(bytes, body + 4);
                    bits = BitConverter.ToUInt16(bytes, body + 14);
                    if (format == 0xFFFE && len >= 26 && body + 26 <= bytes.Length) format = BitConverter.ToUInt16(bytes, body + 24);
                }
                else if (id == "data")
                {
                    dataAt = body;
                    dataLen = Math.Min(len, bytes.Length - body);
                    break;
                }
                p = body + len + (len & 1);
            }
            bool pcm = format == 1 && (bits == 8 || bits == 16 || bits == 24 || bits == 32);
            bool flt = format == 3 && bits == 32;
            if (dataAt < 0 || channels <= 0 || rate <= 0 || !(pcm || flt)) return null;
            int bytesPer = bits / 8;
            int frames = dataLen / (bytesPer * channels);
            if (frames <= 0) return null;
            var clip = new AudioClip(name ?? "", frames, channels, rate);
            for (int i = 0; i < frames * channels; i++)
            {
                int o = dataAt + i * bytesPer;
                float v;
                if (flt) v = BitConverter.ToSingle(bytes, o);
                else if (bits == 8) v = (bytes[o] - 128) / 128f;
                else if (bits == 16) v = BitConverter.ToInt16(bytes, o) / 32768f;
                else if (bits == 24) v = ((bytes[o] << 8 | bytes[o + 1] << 16 | bytes[o + 2] << 24) >> 8) / 8388608f;
                else v = BitConverter.ToInt32(bytes, o) / 2147483648f;
                clip.data[i] = v;
            }
            return clip;
        }
    }
}
