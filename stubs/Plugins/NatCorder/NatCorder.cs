// Stand-in for NatCorder's core API (NatCorderU.Core): a recording session that collects the frames and audio its recorders capture, writes them to a plain file under Application.persistentDataPath and calls back with the path on the main thread.
//
// Recorded-file format (all integers little-endian), named recording_<yyyy_MM_dd_HH_mm_ss_fff>[_n].mp4 (or .gif for Container.GIF);
// the extension follows the container asked for, the content is always this layout:
//   char[4] magic "NCRD"
//   int32   version (1)
//   int32   container (0 = MP4, 1 = GIF)
//   int32   width, height, framerate, bitrate, keyframeInterval   (the VideoFormat)
//   int32   sampleRate, channelCount                             (the AudioFormat; 0, 0 for AudioFormat.None)
//   int32   frameCount
//   int64   audioSampleCount                                     (interleaved 16-bit samples that follow the frames)
//   frameCount times: int64 timestamp (ns, from the recorder's IClock), int32 length, byte[length] raw DEFLATE (RFC 1951) of the
//                     frame's width * height * 4 bytes RGBA, rows from the bottom up (Unity's pixel order)
//   int16[audioSampleCount] interleaved signed 16-bit PCM at sampleRate / channelCount
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;

namespace NatCorderU.Core
{
    public delegate void VideoCallback(string path);

    public enum Container { MP4, GIF }

    public struct VideoFormat
    {
        internal readonly int width, height, framerate, bitrate, keyframeInterval;

        public VideoFormat(int width, int height, int framerate = 30, int bitrate = 5909760, int keyframeInterval = 3)
        {
            this.width = width; this.height = height; this.framerate = framerate;
            this.bitrate = bitrate; this.keyframeInterval = keyframeInterval;
        }
    }

    public struct AudioFormat
    {
        internal readonly int sampleRate, channelCount;

        AudioFormat(int sampleRate, int channelCount) { this.sampleRate = sampleRate; this.channelCount = channelCount; }

        public static AudioFormat None => new AudioFormat(0, 0);
        // The stand-in mixes at a fixed output rate: 44100 Hz stereo.
        public static AudioFormat Unity => new AudioFormat(44100, 2);
    }

    public static class NatCorder
    {
        internal sealed class Session
        {
            internal Container container;
            internal VideoFormat video;
            internal AudioFormat audio;
            internal VideoCallback callback;
            internal readonly List<KeyValuePair<long, byte[]>> frames = new List<KeyValuePair<long, byte[]>>();
            internal readonly MemoryStream pcm = new MemoryStream();
        }

        internal static Session session;

        public static bool IsRecording => session != null;

        public static void StartRecording(Container container, VideoFormat videoFormat, AudioFormat audioFormat, VideoCallback videoCallback)
        {
            if (session != null) { Debug.LogError("NatCorder Error: Cannot start recording because a recording session is already in progress"); return; }
            if (videoFormat.width <= 0 || videoFormat.height <= 0) { Debug.LogError("NatCorder Error: Cannot start recording with a zero-sized video format"); return; }
            session = new Session { container = container, video = videoFormat, audio = audioFormat, callback = videoCallback };
        }

        public static void StopRecording()
        {
            var s = session;
            if (s == null) { Debug.LogError("NatCorder Error: Cannot stop recording because no recording session is in progress"); return; }
            session = null;
            string path = Write(s);
            var callback = s.callback;
            Engine.Post(() => { if (callback != null) callback(path); });
        }

        internal static void CommitFrame(Color32[] pixels, long timestamp)
        {
            var s = session;
            if (s == null) return;
            var raw = new byte[pixels.Length * 4];
            for (int i = 0; i < pixels.Length; i++)
            {
                var c = pixels[i];
                raw[4 * i] = c.r; raw[4 * i + 1] = c.g; raw[4 * i + 2] = c.b; raw[4 * i + 3] = c.a;
            }
            var packed = new MemoryStream();
            using (var z = new DeflateStream(packed, CompressionLevel.Fastest)) z.Write(raw, 0, raw.Length);
            s.frames.Add(new KeyValuePair<long, byte[]>(timestamp, packed.ToArray()));
        }

        // Interleaved samples in -1..1 at the session's audio format.
        internal static void CommitSamples(float[] samples)
        {
            var s = session;
            if (s == null || s.audio.sampleRate == 0) return;
            foreach (float f in samples)
            {
                short v = (short)Math.Round(Math.Max(-1f, Math.Min(1f, f)) * short.MaxValue);
                s.pcm.WriteByte((byte)v); s.pcm.WriteByte((byte)(v >> 8));
            }
        }

        static string Write(Session s)
        {
            string dir = Application.persistentDataPath;
            Directory.CreateDirectory(dir);
            string ext = s.container == Container.GIF ? ".gif" : ".mp4";
            string stem = Path.Combine(dir, "recording_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss_fff"));
            string path = stem + ext;
            for (int n = 1; File.Exists(path); n++) path = stem + "_" + n + ext;
            using (var w = new BinaryWriter(File.Create(path)))
            {
                w.Write(Encoding.ASCII.GetBytes("NCRD"));
                w.Write(1);
                w.Write((int)s.container);
                w.Write(s.video.width); w.Write(s.video.height); w.Write(s.video.framerate);
                w.Write(s.video.bitrate); w.Write(s.video.keyframeInterval);
                w.Write(s.audio.sampleRate); w.Write(s.audio.channelCount);
                w.Write(s.frames.Count);
                w.Write(s.pcm.Length / 2);
                foreach (var f in s.frames) { w.Write(f.Key); w.Write(f.Value.Length); w.Write(f.Value); }
                s.pcm.WriteTo(w.BaseStream);
            }
            return path;
        }
    }
}
