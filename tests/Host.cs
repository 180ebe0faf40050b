// Test helper: a fresh engine per test with the player's scene stand-ins, its own persistent folder
// contents and host log, and the player's command runner.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.StandIn;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public abstract class Host : IDisposable
    {
        public static readonly string Root = Path.Combine(Path.GetTempPath(), "scripts-tests-" + System.Diagnostics.Process.GetCurrentProcess().Id);
        public static readonly string Persistent = Path.Combine(Root, "persistent");
        static readonly string LogFile = Path.Combine(Root, "host.log");
        static bool registered;

        static readonly System.Collections.IDictionary startSettings = Environment.GetEnvironmentVariables();

        protected Host()
        {
            // Settings are environment variables: each test starts from those the process began with.
            foreach (System.Collections.DictionaryEntry e in Environment.GetEnvironmentVariables())
                if (!startSettings.Contains(e.Key)) Environment.SetEnvironmentVariable((string)e.Key, null);
            foreach (System.Collections.DictionaryEntry e in startSettings) Environment.SetEnvironmentVariable((string)e.Key, (string)e.Value);
            if (Directory.Exists(Root)) Directory.Delete(Root, true);
            Directory.CreateDirectory(Persistent);
            Engine.SetSetting("UNITY_PERSISTENT_DATA_PATH", Persistent);
            Engine.SetSetting("UNITY_DATA_PATH", Path.Combine(Root, "data"));
            Engine.SetSetting("HOST_LOG", LogFile);
            Engine.SetSetting("_getCurrentFeatureSaveBundleFolder", Bundles);
            Engine.SetSetting("_getCurrentUserInfoFolder", User);
            Engine.Reset();
            if (!registered) { Player.Scenes.RegisterAll(); registered = true; }
        }

        /// <summary>The host's folders for downloaded bundles and the user's files.</summary>
        protected static readonly string Bundles = Path.Combine(Persistent, "bundles"), User = Path.Combine(Persistent, "user");

        /// <summary>Starts the content server stand-in on a free loopback port; its address reaches the code as _getRootUrl.</summary>
        protected static string StartServer()
        {
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            string root = ContentServer.Server.Start(port);
            Engine.SetSetting("_getRootUrl", root);
            return root;
        }

        /// <summary>Starts as the player does; what the native stand-in printed while loading "Home" is cleared.</summary>
        protected void Boot() { Engine.Boot("Home"); Engine.RunUntilIdle(); ClearNative(); }

        /// <summary>Runs a player command, then frames until nothing is pending.</summary>
        protected void Run(string line) { Player.Program.Run(line); Engine.RunUntilIdle(); }

        /// <summary>What the native stand-in printed, one call a line.</summary>
        protected static List<string> Native()
        {
            return File.Exists(LogFile) ? File.ReadAllLines(LogFile).ToList() : new List<string>();
        }

        /// <summary>Runs the steps under the culture named, as on a device with that locale, then puts the old one back.</summary>
        protected static void InCulture(string name, Action steps)
        {
            var was = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo(name);
            try { steps(); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = was; }
        }

        protected static void ClearNative() { if (File.Exists(LogFile)) File.Delete(LogFile); }

        public virtual void Dispose() { Engine.Reset(); ContentServer.Server.Stop(); }
    }
}
