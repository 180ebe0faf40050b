// Stand-in for CrazyMinnow SALSA lip sync: Salsa3D plays a clip on its AudioSource and drives a mouth value from the clip's amplitude at the playhead; CM_SalsaSync is the blend-shape sync component, only switched on and off.
using UnityEngine;

namespace CrazyMinnow.SALSA
{
    public class Salsa3D : MonoBehaviour
    {
        public AudioSource audioSrc;
        public AudioClip audioClip;
        // Mouth opening: mean absolute sample value of the clip over 512 frames from the source's current position; 0 when not playing.
        public float average;
        const int sampleSize = 512;

        void Awake()
        {
            if (audioSrc == null) audioSrc = GetComponent<AudioSource>();
            if (audioSrc == null) audioSrc = gameObject.AddComponent<AudioSource>();
        }

        public void SetAudioClip(AudioClip clip)
        {
            audioClip = clip;
            if (audioSrc != null) audioSrc.clip = clip;
        }

        public void Play()
        {
            if (audioSrc == null) return;
            audioSrc.clip = audioClip;
            if (audioClip != null) audioSrc.Play();
        }

        public void Stop()
        {
            if (audioSrc != null) audioSrc.Stop();
            average = 0f;
        }

        void LateUpdate()
        {
            average = 0f;
            if (audioSrc == null || !audioSrc.isPlaying) return;
            var clip = audioSrc.clip;
            if (clip == null || clip.samples <= 0) return;
            int start = System.Math.Max(0, System.Math.Min(audioSrc.timeSamples, clip.samples - 1));
            int frames = System.Math.Min(sampleSize, clip.samples - start);
            var data = new float[frames * clip.channels];
            clip.GetData(data, start);
            float sum = 0f;
            foreach (float s in data) sum += System.Math.Abs(s);
            average = data.Length > 0 ? sum / data.Length : 0f;
        }
    }
}

namespace CrazyMinnow.SALSA.Sync
{
    public class CM_SalsaSync : MonoBehaviour { }
}
