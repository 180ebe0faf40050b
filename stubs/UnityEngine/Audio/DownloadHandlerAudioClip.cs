// Stand-in for Unity's UnityWebRequestMultimedia.GetAudioClip, DownloadHandlerAudioClip and AudioType: the
// body is buffered as it arrives and read as a WAV file into an AudioClip (other encodings give null).
using System.IO;

namespace UnityEngine
{
    public enum AudioType { WAV = 20 }
}

namespace UnityEngine.Networking
{
    public static class UnityWebRequestMultimedia
    {
        public static UnityWebRequest GetAudioClip(string uri, AudioType audioType)
        {
            return new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerAudioClip(uri, audioType) };
        }
    }

    public sealed class DownloadHandlerAudioClip : DownloadHandler
    {
        readonly MemoryStream buffer = new MemoryStream();
        volatile bool complete;
        AudioClip clip;
        bool decoded;

        public DownloadHandlerAudioClip(string url, AudioType audioType) { }

        internal override void ReceiveData(byte[] data, int length) { lock (buffer) buffer.Write(data, 0, length); }

        internal override void Done(bool complete, bool aborted) { this.complete = complete; }

        // Decoded on first access (on the main thread) once the download has completed.
        public AudioClip audioClip
        {
            get
            {
                if (!complete) return null;
                if (!decoded)
                {
                    byte[] bytes;
                    lock (buffer) bytes = buffer.ToArray();
                    clip = AudioClip.LoadWav(bytes, "");
                    decoded = true;
                    if (clip == null) Debug.LogError("Error: Cannot create FMOD::Sound instance for clip \"\" (the stand-in reads WAV only)");
                }
                return clip;
            }
        }

        public static AudioClip GetContent(UnityWebRequest www)
        {
            return (www?.downloadHandler as DownloadHandlerAudioClip)?.audioClip;
        }
    }
}
