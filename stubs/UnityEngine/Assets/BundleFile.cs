// Not a Unity API: writes stand-in AssetBundle files (format at the top of AssetBundle.cs) from C#
// descriptions (anonymous objects, dictionaries, lists), for scene stand-ins, the content server and tests.
// Unity structs (Vector3, Color, Rect...) are written as arrays, enums by name. Also encodes WAV files.
using System;
using System.IO;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;

namespace UnityEngine.StandIn
{
    public static class BundleFile
    {
        // description: { name?, assets = new object[] { ... } } as an anonymous object, dictionary, JObject or JSON text.
        public static string ToJson(object description)
        {
            if (description is string s) return JObject.Parse(s).ToString(Formatting.Indented);
            var serializer = JsonSerializer.Create(new JsonSerializerSettings { Converters = { new StringEnumConverter(), new StructAsArray() } });
            return JToken.FromObject(description, serializer).ToString(Formatting.Indented);
        }

        public static void Write(string path, object description)
        {
            string dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            File.WriteAllText(path, ToJson(description), new UTF8Encoding(false));
        }

        // Writes { "name": name, "assets": [...] }; a null name leaves the bundle's identity to its path.
        public static void WriteAssets(string path, string name, params object[] assets)
        {
            Write(path, name == null ? (object)new { assets } : new { name, assets });
        }

        // 16-bit PCM WAV of interleaved samples in [-1, 1].
        public static byte[] Wav(float[] samples, int channels, int frequency)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms);
            w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + samples.Length * 2); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
            w.Write(16); w.Write((short)1); w.Write((short)channels); w.Write(frequency); w.Write(frequency * channels * 2);
            w.Write((short)(channels * 2)); w.Write((short)16);
            w.Write(Encoding.ASCII.GetBytes("data")); w.Write(samples.Length * 2);
            foreach (float f in samples) w.Write((short)Math.Round(Math.Max(-1f, Math.Min(1f, f)) * 32767));
            w.Flush();
            return ms.ToArray();
        }

        class StructAsArray : JsonConverter
        {
            public override bool CanConvert(Type t) { return t.IsValueType && !t.IsPrimitive && !t.IsEnum && t.Assembly == typeof(Object).Assembly; }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartArray();
                foreach (FieldInfo f in value.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    serializer.Serialize(writer, f.GetValue(value));
                writer.WriteEndArray();
            }

            public override object ReadJson(JsonReader reader, Type t, object existing, JsonSerializer serializer) { throw new NotSupportedException(); }
        }
    }
}
