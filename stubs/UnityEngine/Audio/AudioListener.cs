// Stand-in for Unity's AudioListener: the master volume and a tap on what the playing sources output.
using System;

namespace UnityEngine
{
    public class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;

        // Mix of the last samples.Length sample frames of every playing, active source, times volume.
        public static void GetOutputData(float[] samples, int channel)
        {
            Array.Clear(samples, 0, samples.Length);
            var one = new float[samples.Length];
            foreach (AudioSource s in AudioSource.live)
            {
                if (s.destroyed || !s.isActiveAndEnabled || !s.isPlaying) continue;
                s.GetOutputData(one, channel);
                for (int i = 0; i < samples.Length; i++) samples[i] += one[i] * volume;
            }
        }
    }
}
