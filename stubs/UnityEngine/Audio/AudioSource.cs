// Stand-in for Unity's AudioSource: plays its clip over game time (Time.deltaTime), loops or stops at
// the clip's end; GetOutputData returns the samples just played, scaled by volume.
using System;
using System.Collections.Generic;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        internal static readonly List<AudioSource> live = new List<AudioSource>();

        static AudioSource()
        {
            Engine.AddPendingCheck(() => { live.RemoveAll(s => s.destroyed); return live.Exists(s => s.isPlaying && !s.loop && s.isActiveAndEnabled); });
        }

        AudioClip clipValue;
        double position;
        bool playing;
        float volumeValue = 1f;

        public AudioSource() { live.Add(this); }

        public AudioClip clip
        {
            get { return clipValue; }
            set { if (clipValue == value) return; playing = false; position = 0; clipValue = value; }
        }

        public bool loop { get; set; }
        public bool mute { get; set; }
        public bool playOnAwake { get; set; } = true;
        public float volume { get { return volumeValue; } set { volumeValue = Mathf.Clamp01(value); } }

        public bool isPlaying { get { return playing; } }

        public int timeSamples
        {
            get { return (int)position; }
            set { position = clipValue == null ? 0 : Math.Max(0, Math.Min(value, clipValue.samples - 1)); }
        }

        public void Play()
        {
            if (clipValue == null) return;
            if (playing) position = 0;
            playing = true;
        }

        public void Stop() { playing = false; position = 0; }

        internal override void EngineOnEnable() { if (playOnAwake && clipValue != null) Play(); }

        internal override void EngineOnDisable() { Stop(); }

        internal override void EngineOnDestroy() { live.Remove(this); }

        internal override void EngineUpdate()
        {
            if (!isPlaying || clipValue == null) return;
            // Playback moves only when a frame runs, by game time times the clip frequency,
            // whereas Unity plays on its own audio thread in real time.
            position += Time.deltaTime * (double)clipValue.frequency;
            int n = clipValue.samples;
            if (position < n) return;
            if (loop) position %= n;
            else Stop();
        }

        // The last samples.Length sample frames played on `channel`, ending at the play position.
        public void GetOutputData(float[] samples, int channel)
        {
            Array.Clear(samples, 0, samples.Length);
            if (!isPlaying || clipValue == null || mute) return;
            long end = (long)position, n = clipValue.samples;
            for (int i = 0; i < samples.Length; i++)
            {
                long f = end - samples.Length + i;
                if (f < 0) { if (!loop) continue; f = ((f % n) + n) % n; }
                samples[i] = clipValue.Sample(f, channel) * volumeValue;
            }
        }
    }
}
