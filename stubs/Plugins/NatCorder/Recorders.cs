// Stand-in for NatCorder's recorders (NatCorderU.Core.Recorders): while a session records, CameraRecorder renders its camera into a frame of the video format's size each frame and AudioRecorder copies what its AudioSource outputs.
using System;
using System.Collections.Generic;
using NatCorderU.Core.Timing;
using UnityEngine;

namespace NatCorderU.Core.Recorders
{
    public sealed class CameraRecorder : IDisposable
    {
        public int recordEveryNthFrame { get; set; } = 1;

        readonly Camera camera;
        readonly IClock clock;
        RenderTexture target;
        Texture2D readback;
        int frameIndex;

        CameraRecorder(Camera camera, IClock clock) { this.camera = camera; this.clock = clock ?? new RealtimeClock(); }

        public static CameraRecorder Create(Camera camera, IClock clock = null)
        {
            if (camera == null) { Debug.LogError("NatCorder Error: Cannot create video recorder with no camera provided"); return null; }
            var recorder = new CameraRecorder(camera, clock);
            RecorderDriver.Add(recorder.Capture);
            return recorder;
        }

        public void Dispose()
        {
            RecorderDriver.Remove(Capture);
            if (target != null) UnityEngine.Object.Destroy(target);
            if (readback != null) UnityEngine.Object.Destroy(readback);
            target = null; readback = null;
        }

        void Capture()
        {
            var session = NatCorder.session;
            if (session == null || camera == null || !camera.isActiveAndEnabled) return;
            if (frameIndex++ % Math.Max(1, recordEveryNthFrame) != 0) return;
            int w = session.video.width, h = session.video.height;
            if (target == null || target.width != w || target.height != h)
            {
                if (target != null) UnityEngine.Object.Destroy(target);
                if (readback != null) UnityEngine.Object.Destroy(readback);
                target = new RenderTexture(w, h, 24);
                readback = new Texture2D(w, h, TextureFormat.RGBA32, false);
            }
            var previousTarget = camera.targetTexture;
            camera.targetTexture = target;
            camera.Render();
            camera.targetTexture = previousTarget;
            var previousActive = RenderTexture.active;
            RenderTexture.active = target;
            readback.ReadPixels(new Rect(0, 0, w, h), 0, 0);
            readback.Apply();
            RenderTexture.active = previousActive;
            NatCorder.CommitFrame(readback.GetPixels32(), clock.CurrentTimestamp);
        }
    }

    public sealed class AudioRecorder : IDisposable
    {
        readonly AudioSource source;
        double pending;

        AudioRecorder(AudioSource source) { this.source = source; }

        // mute: the real plug-in silences the source's output after copying it; the stand-in has no audible output, so capture is the same either way.
        // clock: audio is laid out as one continuous PCM track, so the clock is not needed for it.
        public static AudioRecorder Create(AudioSource audioSource, bool mute = false, IClock clock = null)
        {
            if (audioSource == null) { Debug.LogError("NatCorder Error: Cannot create audio recorder with no audio source provided"); return null; }
            var recorder = new AudioRecorder(audioSource);
            RecorderDriver.Add(recorder.Capture);
            return recorder;
        }

        public void Dispose() { RecorderDriver.Remove(Capture); }

        // Each frame contributes deltaTime worth of samples: what the source output over that time (its GetOutputData tap, which is
        // silent when it is not playing or muted), resampled from the clip's rate to the session's.
        void Capture()
        {
            var session = NatCorder.session;
            if (session == null || session.audio.sampleRate == 0) return;
            int rate = session.audio.sampleRate, channels = session.audio.channelCount;
            pending += Time.deltaTime * rate;
            int n = (int)pending;
            pending -= n;
            if (n <= 0) return;
            var output = new float[n * channels];
            var clip = source != null ? source.clip : null;
            if (clip != null && source.isPlaying)
            {
                double step = (double)clip.frequency / rate;
                int span = (int)Math.Ceiling(n * step) + 1;
                var tap = new float[span];
                for (int c = 0; c < channels; c++)
                {
                    source.GetOutputData(tap, c);
                    for (int j = 0; j < n; j++)
                        output[j * channels + c] = tap[Math.Max(0, Math.Min(span - 1, (int)(span - (n - j) * step)))];
                }
            }
            NatCorder.CommitSamples(output);
        }
    }

    // Hidden object that runs the live recorders' capture once per frame, after every script's Update.
    sealed class RecorderDriver : MonoBehaviour
    {
        static readonly List<Action> captures = new List<Action>();
        static RecorderDriver instance;

        internal static void Add(Action capture)
        {
            captures.Add(capture);
            if (instance == null)
            {
                var go = new GameObject("[NatCorder]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                instance = go.AddComponent<RecorderDriver>();
            }
        }

        internal static void Remove(Action capture) { captures.Remove(capture); }

        void LateUpdate()
        {
            foreach (var capture in captures.ToArray()) capture();
        }
    }
}
