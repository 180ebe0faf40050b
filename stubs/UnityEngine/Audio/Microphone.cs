// Stand-in for Unity's Microphone: one device (setting MICROPHONE_DEVICE names it) that records
// silence into a clip; like a real device it fills the clip in real time, so GetPosition advances even
// while the main thread waits on it.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class Microphone
    {
        class Recording { public AudioClip clip; public bool loop; public Stopwatch clock; }

        static readonly Dictionary<string, Recording> recordings = new Dictionary<string, Recording>();

        public static string[] devices
        {
            get { string d = Engine.Setting("MICROPHONE_DEVICE", "Stand-in Microphone"); return string.IsNullOrEmpty(d) ? new string[0] : new[] { d }; }
        }

        static int DeviceFrequency { get { return int.Parse(Engine.Setting("MICROPHONE_FREQUENCY", "44100")); } }

        static string Resolve(string deviceName)
        {
            string[] all = devices;
            if (string.IsNullOrEmpty(deviceName)) return all.Length > 0 ? all[0] : null;
            return Array.IndexOf(all, deviceName) >= 0 ? deviceName : null;
        }

        public static void GetDeviceCaps(string deviceName, out int minFreq, out int maxFreq)
        {
            minFreq = maxFreq = Resolve(deviceName) == null ? 0 : DeviceFrequency;
        }

        public static AudioClip Start(string deviceName, bool loop, int lengthSec, int frequency)
        {
            string dev = Resolve(deviceName);
            if (dev == null) { Debug.LogError("Starting microphone failed: unknown device '" + deviceName + "'"); return null; }
            // A length of zero or less logs an error and returns null in this stub, unlike Unity,
            // which throws an ArgumentException; lengths over one hour are also accepted here,
            // where Unity throws.
            if (lengthSec <= 0) { Debug.LogError("Length of recording must be greater than zero seconds (was: " + lengthSec + " seconds)"); return null; }
            // A frequency of zero or less falls back to the device frequency in this stub, unlike
            // Unity, which throws an ArgumentException.
            if (frequency <= 0) frequency = DeviceFrequency;
            var clip = AudioClip.Create("Microphone", lengthSec * frequency, 1, frequency, false);
            recordings[dev] = new Recording { clip = clip, loop = loop, clock = Stopwatch.StartNew() };
            return clip;
        }

        public static void End(string deviceName)
        {
            string dev = Resolve(deviceName);
            if (dev != null) recordings.Remove(dev);
        }

        // Sample frame the device writes next; 0 when it is not recording.
        public static int GetPosition(string deviceName)
        {
            Recording r = Active(deviceName);
            if (r == null) return 0;
            long written = (long)(r.clock.Elapsed.TotalSeconds * r.clip.frequency);
            return (int)(written % r.clip.samples);
        }

        static Recording Active(string deviceName)
        {
            string dev = Resolve(deviceName);
            if (dev == null || !recordings.TryGetValue(dev, out Recording r)) return null;
            if (!r.loop && r.clock.Elapsed.TotalSeconds * r.clip.frequency >= r.clip.samples) { recordings.Remove(dev); return null; }
            return r;
        }
    }
}
