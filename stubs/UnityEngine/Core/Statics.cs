// Stand-in for Unity's static services: Time (game time of the frame loop), Application and Screen
// (paths, size, language and platform from settings), SystemInfo, Debug, and PlayerPrefs persisted to a
// file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get { return Engine.GameTime; } }
        public static float deltaTime { get { return Engine.DeltaTime; } }
    }

    public enum RuntimePlatform { OSXEditor = 0, IPhonePlayer = 8, Android = 11 }

    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public enum SystemLanguage { Chinese = 6, English = 10, ChineseSimplified = 40 }

    public static class Application
    {
        static string Folder(string key, string def)
        {
            string p = Engine.Setting(key, Path.Combine(Directory.GetCurrentDirectory(), def));
            Directory.CreateDirectory(p);
            return p.Replace('\\', '/');
        }

        public static string persistentDataPath { get { return Folder("UNITY_PERSISTENT_DATA_PATH", "run/persistent"); } }
        public static string dataPath { get { return Folder("UNITY_DATA_PATH", "run/data"); } }
        /// <summary>The app's shipped files: by default the StreamingAssets folder beside the program.</summary>
        public static string streamingAssetsPath
        {
            get { return Engine.Setting("UNITY_STREAMING_ASSETS_PATH", Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "StreamingAssets")).Replace('\\', '/'); }
        }

        public static RuntimePlatform platform
        {
            // The platform comes from the UNITY_PLATFORM setting, Android when unset, instead of
            // from the device as in Unity; a name outside the enum makes Enum.Parse throw.
            get { return (RuntimePlatform)Enum.Parse(typeof(RuntimePlatform), Engine.Setting("UNITY_PLATFORM", "Android")); }
        }

        public static SystemLanguage systemLanguage
        {
            get { return (SystemLanguage)Enum.Parse(typeof(SystemLanguage), Engine.Setting("UNITY_SYSTEM_LANGUAGE", "English")); }
        }

        public static NetworkReachability internetReachability
        {
            get { return (NetworkReachability)Enum.Parse(typeof(NetworkReachability), Engine.Setting("UNITY_INTERNET_REACHABILITY", "ReachableViaLocalAreaNetwork")); }
        }

        public static int targetFrameRate { get; set; } = -1;
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height come from settings, 750 by 1334 when unset, and not from the real
        /// display as in Unity.
        /// </summary>
        public static int width { get { return int.Parse(Engine.Setting("UNITY_SCREEN_WIDTH", "750")); } }
        public static int height { get { return int.Parse(Engine.Setting("UNITY_SCREEN_HEIGHT", "1334")); } }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get { return Engine.Setting("UNITY_DEVICE_ID", "stand-in-device"); } }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    sealed class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
    }

    public static class Debug
    {
        static readonly Logger logger = new Logger();

        public static ILogger unityLogger { get { return logger; } }

        static void Write(string kind, object message)
        {
            // Messages print only when the UNITY_LOG setting is non-empty, whereas Unity logs
            // whenever logEnabled is true.
            if (logger.logEnabled && Engine.Setting("UNITY_LOG", "") != "") Console.Error.WriteLine(kind + ": " + message);
        }

        public static void Log(object message) { Write("log", message); }
        public static void LogWarning(object message) { Write("warning", message); }
        public static void LogError(object message) { Write("error", message); }
        public static void LogFormat(string format, params object[] args) { Write("log", string.Format(format, args)); }
        public static void LogWarningFormat(string format, params object[] args) { Write("warning", string.Format(format, args)); }
        public static void LogErrorFormat(string format, params object[] args) { Write("error", string.Format(format, args)); }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> values;

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, object> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(FilePath), new JsonSerializerSettings { FloatParseHandling = FloatParseHandling.Double })
                        : new Dictionary<string, object>();
                }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        /// <summary>
        /// Each set or delete rewrites the whole file at once, unlike Unity, which keeps changes in
        /// memory until Save or quit.
        /// </summary>
        static void Set(string key, object value) { Values[key] = value; Save(); }

        public static void Save() { File.WriteAllText(FilePath, JsonConvert.SerializeObject(Values, Formatting.Indented)); }

        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Save(); }

        public static void SetInt(string key, int value) { Set(key, (long)value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key, int defaultValue = 0) { return Values.TryGetValue(key, out object v) && v is long l ? (int)l : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
    }
}
