// Stand-in for Unity's AssetBundle (part): builds the assets that a bundle file describes (format at the
// top of AssetBundle.cs): prefabs outside any scene, textures, sprites, clips, text and data objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed partial class AssetBundle
    {
        /// <summary>
        /// Builds each asset from its JSON entry the first time it is asked for and keeps it in
        /// made, so every later load of that entry returns the same object; Unity instead reads
        /// objects that its editor serialized into a binary archive. Prefab components get their
        /// fields only after the whole node tree exists, through the pending list, so a path
        /// reference can reach any node of the same prefab.
        /// </summary>
        const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        Object Build(JObject e)
        {
            if (made.TryGetValue(e, out Object done)) return done;
            Type t = EntryType(e);
            string assetName = (string)e["name"] ?? "";
            if (t == null || !typeof(Object).IsAssignableFrom(t))
            {
                Debug.LogError("AssetBundle '" + name + "': unknown asset type '" + (string)e["type"] + "' of '" + assetName + "'");
                return null;
            }
            Object o;
            try
            {
                if (t == typeof(GameObject)) return BuildPrefab(e);
                if (t == typeof(Texture2D)) o = BuildTexture(e);
                else if (t == typeof(Sprite)) o = BuildSprite(e);
                else if (t == typeof(AudioClip)) o = BuildAudio(e, assetName);
                else if (t == typeof(TextAsset)) o = new TextAsset { data = ReadBytes(e, "base64") ?? Encoding.UTF8.GetBytes((string)e["text"] ?? "") };
                else if (t == typeof(Material)) o = new Material(Shader.Find((string)e["shader"] ?? "Standard"));
                else if (typeof(ScriptableObject).IsAssignableFrom(t)) o = ScriptableObject.CreateInstance(t);
                else o = (Object)Activator.CreateInstance(t, true);
            }
            catch (Exception x)
            {
                Debug.LogError("AssetBundle '" + name + "': cannot build asset '" + assetName + "' (" + (string)e["type"] + "): " + x.Message);
                return null;
            }
            if (o == null) return null;
            o.name = assetName;
            made[e] = o;
            if (e["fields"] is JObject f) SetMembers(o, f, null);
            return o;
        }

        byte[] ReadBytes(JObject e, string base64Key)
        {
            if (e[base64Key] != null) return Convert.FromBase64String((string)e[base64Key]);
            if (e["file"] != null) return File.ReadAllBytes(Path.Combine(folder, (string)e["file"]));
            return null;
        }

        Texture2D BuildTexture(JObject e)
        {
            byte[] image = ReadBytes(e, "png");
            if (image != null)
            {
                var tex = new Texture2D(2, 2);
                if (!tex.LoadImage(image)) throw new InvalidDataException("not a PNG or JPG image");
                return tex;
            }
            int w = (int?)e["width"] ?? 1, h = (int?)e["height"] ?? 1;
            var t = new Texture2D(w, h);
            if (e["color"] != null)
            {
                Color32 c = (Color)ConvertValue(e["color"], typeof(Color), null);
                t.SetPixels32(Enumerable.Repeat(c, w * h).ToArray());
                t.Apply();
            }
            return t;
        }

        Sprite BuildSprite(JObject e)
        {
            var tex = (Texture2D)FindAsset((string)e["texture"] ?? "", typeof(Texture2D));
            if (tex == null) return null;
            Rect rect = e["rect"] != null ? (Rect)ConvertValue(e["rect"], typeof(Rect), null) : new Rect(0, 0, tex.width, tex.height);
            Vector2 pivot = e["pivot"] != null ? (Vector2)ConvertValue(e["pivot"], typeof(Vector2), null) : new Vector2(0.5f, 0.5f);
            return Sprite.Create(tex, rect, pivot);
        }

        AudioClip BuildAudio(JObject e, string assetName)
        {
            byte[] wav = ReadBytes(e, "wav");
            if (wav != null) return AudioClip.LoadWav(wav, assetName) ?? throw new InvalidDataException("not a WAV file this reads");
            int frequency = (int?)e["frequency"] ?? 44100, channels = (int?)e["channels"] ?? 1;
            int frames = Math.Max(1, (int)Math.Round(((double?)e["seconds"] ?? 1.0) * frequency));
            return AudioClip.Create(assetName, frames, channels, frequency, false);
        }

        // ---- prefabs ----
        GameObject BuildPrefab(JObject e)
        {
            var pending = new List<Action<GameObject>>();
            GameObject root = BuildNode(e, null, pending);
            made[e] = root;
            foreach (var step in pending) step(root);
            return root;
        }

        GameObject BuildNode(JObject node, Transform parent, List<Action<GameObject>> pending)
        {
            var comps = (node["components"] as JArray)?.OfType<JObject>().ToList() ?? new List<JObject>();
            bool rect = comps.Any(c => BundleTypes.Find((string)c["type"]) == typeof(RectTransform));
            GameObject go = Engine.CreatePrefab((string)node["name"] ?? "GameObject", rect);
            if (parent != null) go.transform.SetParent(parent, false);
            if (node["tag"] != null) go.tag = (string)node["tag"];
            if (node["layer"] != null) go.layer = (int)node["layer"];
            if (node["active"] != null && !(bool)node["active"]) go.SetActive(false);
            var claimed = new HashSet<Component> { go.transform };
            foreach (JObject c in comps)
            {
                Type ct = BundleTypes.Find((string)c["type"]);
                if (ct == null || !typeof(Component).IsAssignableFrom(ct))
                {
                    Debug.LogError("AssetBundle '" + name + "': unknown component type '" + (string)c["type"] + "' on " + go.name);
                    continue;
                }
                Component comp = typeof(Transform).IsAssignableFrom(ct) ? go.transform
                    : go.GetComponents(ct).FirstOrDefault(x => x.GetType() == ct && !claimed.Contains(x)) ?? go.AddComponent(ct);
                if (comp == null) continue;
                claimed.Add(comp);
                if (c["fields"] is JObject f) pending.Add(root => SetMembers(comp, f, root));
            }
            if (node["children"] is JArray children)
                foreach (JObject child in children.OfType<JObject>()) BuildNode(child, go.transform, pending);
            return go;
        }

        // ---- values ----
        void SetMembers(object target, JObject values, GameObject root)
        {
            Type type = target.GetType();
            foreach (JProperty p in values.Properties())
            {
                try
                {
                    FieldInfo f = FindField(type, p.Name);
                    if (f != null) { f.SetValue(target, ConvertValue(p.Value, f.FieldType, root)); continue; }
                    // Unity's serializer fills only fields; this also falls back to a settable,
                    // non-indexed property, public or not, when no matching field exists.
                    PropertyInfo prop = FindProperty(type, p.Name);
                    if (prop != null) { prop.SetValue(target, ConvertValue(p.Value, prop.PropertyType, root), null); continue; }
                    Debug.LogError("AssetBundle '" + name + "': " + type.Name + " has no field or property '" + p.Name + "'");
                }
                catch (Exception x)
                {
                    Debug.LogError("AssetBundle '" + name + "': cannot set " + type.Name + "." + p.Name + ": " + (x.InnerException ?? x).Message);
                }
            }
        }

        static FieldInfo FindField(Type type, string n)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                FieldInfo f = t.GetField(n, Members | BindingFlags.DeclaredOnly);
                if (f != null && !f.IsStatic && !f.IsLiteral && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))) return f;
            }
            return null;
        }

        static PropertyInfo FindProperty(Type type, string n)
        {
            for (Type t = type; t != null; t = t.BaseType)
            {
                PropertyInfo p = t.GetProperty(n, Members | BindingFlags.DeclaredOnly);
                if (p != null && p.GetSetMethod(true) != null && p.GetIndexParameters().Length == 0) return p;
            }
            return null;
        }

        object ConvertValue(JToken v, Type t, GameObject root)
        {
            if (v == null || v.Type == JTokenType.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (typeof(Object).IsAssignableFrom(t)) return Reference(v, t, root);
            if (t.IsEnum) return v.Type == JTokenType.String ? Enum.Parse(t, (string)v, true) : Enum.ToObject(t, (long)v);
            if (t == typeof(string)) return v.Type == JTokenType.String ? (string)v : v.ToString(Formatting.None);
            if (t.IsPrimitive) return v.ToObject(t);
            Type elem = t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            if (elem != null)
            {
                var items = ((v as JArray) ?? new JArray(v)).Select(x => ConvertValue(x, elem, root)).ToList();
                IList list = t.IsArray ? Array.CreateInstance(elem, items.Count) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Count; i++) { if (t.IsArray) list[i] = items[i]; else list.Add(items[i]); }
                return list;
            }
            if (v is JArray a && t.IsValueType)
            {
                ConstructorInfo ctor = t.GetConstructors().FirstOrDefault(c => c.GetParameters().Length == a.Count && c.GetParameters().All(p => p.ParameterType.IsPrimitive));
                if (ctor == null) throw new FormatException(a.Count + " numbers do not make a " + t.Name);
                return ctor.Invoke(ctor.GetParameters().Select((p, i) => a[i].ToObject(p.ParameterType)).ToArray());
            }
            if (v is JObject o)
            {
                object inst = Activator.CreateInstance(t, true);
                if (!t.IsValueType && t.Assembly != typeof(Object).Assembly) Cloning.DefaultSerializedFields(inst);
                SetMembers(inst, o, root);
                return inst;
            }
            return v.ToObject(t);
        }

        Object Reference(JToken v, Type t, GameObject root)
        {
            string path = null, asset = null;
            if (v is JObject o) { path = (string)o["path"]; asset = (string)o["asset"]; }
            else
            {
                string s = (string)v;
                bool sceneType = t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
                if (sceneType && root != null && FindPath(root, s) != null) path = s; else asset = s;
            }
            if (path != null)
            {
                GameObject g = root == null ? null : FindPath(root, path);
                if (g == null) { Debug.LogError("AssetBundle '" + name + "': no object at path '" + path + "'"); return null; }
                Object r = Fit(g, t);
                if (r == null) Debug.LogError("AssetBundle '" + name + "': '" + path + "' has no " + t.Name);
                return r;
            }
            return asset == null ? null : FindAsset(asset, t);
        }

        static GameObject FindPath(GameObject root, string path)
        {
            if (path == "" || path == ".") return root;
            return root.transform.Find(path)?.gameObject;
        }
    }

    namespace StandIn
    {
        // Resolves a type name the way bundle files write it: a full name in any loaded assembly, or a simple name when unique.
        internal static class BundleTypes
        {
            static readonly Dictionary<string, Type> cache = new Dictionary<string, Type>();

            internal static Type Find(string typeName)
            {
                if (string.IsNullOrEmpty(typeName)) return null;
                if (typeName == "GameObject") return typeof(GameObject);
                lock (cache)
                {
                    if (cache.TryGetValue(typeName, out Type hit)) return hit;
                    Assembly[] all = AppDomain.CurrentDomain.GetAssemblies();
                    Type t = Type.GetType(typeName) ?? all.Select(a => a.GetType(typeName)).FirstOrDefault(x => x != null);
                    if (t == null)
                    {
                        var named = all.SelectMany(Types).Where(x => x.Name == typeName && typeof(Object).IsAssignableFrom(x)).ToList();
                        t = named.FirstOrDefault(x => x.Assembly == typeof(Object).Assembly) ?? (named.Count == 1 ? named[0] : null);
                    }
                    if (t != null) cache[typeName] = t;
                    return t;
                }
            }

            static IEnumerable<Type> Types(Assembly a)
            {
                try { return a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null); }
            }
        }
    }
}
