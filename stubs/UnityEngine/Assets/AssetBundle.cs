// Stand-in for Unity's AssetBundle, AssetBundleCreateRequest and AssetBundleRequest, over a plain file format.
//
// A bundle is a UTF-8 JSON file (any extension):
//   { "name": "film01",              optional; identifies the bundle for the "already loaded" rule (default: its full path)
//     "assets": [ asset, ... ] }
// Each asset has "name" and "type". LoadAsset matches names case-insensitively (the file name of a path
// such as "Assets/Films/film01.prefab" matches too). By "type":
//   "GameObject"    a prefab, written as a node: { "name", "active": true, "tag", "layer",
//                   "components": [ { "type": "AudioSource", "fields": { ... } }, ... ], "children": [ node, ... ] }.
//                   Every node has a Transform; list { "type": "Transform" | "RectTransform", "fields": {...} } to set it.
//   "Texture2D"     { "width", "height", "color": [r,g,b,a] }  or  { "png": "<base64 PNG/JPG>" }  or  { "file": "skin.png" }
//   "Sprite"        { "texture": "<Texture2D asset>", "rect": [x,y,w,h] (default: whole), "pivot": [x,y] (default [0.5,0.5]) }
//   "AudioClip"     { "file": "voice.wav" }  or  { "wav": "<base64 WAV>" }  or silence { "seconds", "frequency": 44100, "channels": 1 }
//   "TextAsset"     { "text": "..." }  or  { "file": "a.txt" }  or  { "base64": "..." }
//   "Material"      { "shader": "Standard", "fields": { "color": [1,0,0,1], "mainTexture": "skin" } }
//   "AnimationClip", a ScriptableObject type or any Object type with a parameterless constructor:
//                   { "fields": { ... } }, e.g. a clip: { "length": 2, "frameRate": 30, "wrapMode": "Loop",
//                   "events": [ { "time": 2, "functionName": "OnAnimEnd", "stringParameter": "" } ] }
// "file" paths are relative to the bundle's folder. Type names resolve over all loaded assemblies, by full
// name ("Jalnetro.Resources.ClothesSuitAsset") or by simple name when it is unique ("AudioSource").
// "fields" sets, by name, a field that is public or [SerializeField], else a settable property. Values:
// numbers, strings, bools; enums by name or number; Vector2/3, Quaternion, Color, Rect as arrays
// [x, y, ...] or objects {"x": ...}; [Serializable] classes as objects; arrays and Lists as arrays;
// references to Objects: { "asset": "name" } (an asset of this bundle; for a Component field, that
// component on a prefab asset's root), { "path": "Body/Head" } (an object of the same prefab, relative to
// its root, "" being the root; for a Component field, that object's component), or a bare string: a path
// of the prefab for GameObject/Component fields when such an object exists, else an asset name.
// Prefab assets live outside every scene (not awake, not updated, not found) until instantiated. Assets
// are built on first load and the same object is returned after. A bundle whose name (or path) is already
// loaded is not loaded again: null and an error, as in Unity. BundleFile (UnityEngine.StandIn) writes bundles.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public class AssetBundleCreateRequest : AsyncOperation
    {
        public AssetBundle assetBundle { get; internal set; }
    }

    public class AssetBundleRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    public sealed partial class AssetBundle : Object
    {
        static readonly Dictionary<string, AssetBundle> loaded = new Dictionary<string, AssetBundle>(StringComparer.OrdinalIgnoreCase);

        readonly string key, folder;
        readonly List<JObject> entries;
        readonly Dictionary<JObject, Object> made = new Dictionary<JObject, Object>();

        AssetBundle(string key, string folder, string name, List<JObject> entries)
        {
            this.key = key; this.folder = folder; this.entries = entries; this.name = name;
        }

        public static AssetBundle LoadFromFile(string path)
        {
            if (string.IsNullOrEmpty(path) || !File.Exists(path)) { Debug.LogError("Unable to open archive file: " + path); return null; }
            string full = Path.GetFullPath(path);
            return Open(File.ReadAllBytes(full), full, Path.GetDirectoryName(full), Path.GetFileName(full));
        }

        public static AssetBundleCreateRequest LoadFromFileAsync(string path)
        {
            var r = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
            r.Complete();
            return r;
        }

        static AssetBundle Open(byte[] bytes, string path, string folder, string fileName)
        {
            JObject root;
            try { root = JObject.Parse(Encoding.UTF8.GetString(bytes ?? new byte[0])); }
            catch (Exception) { root = null; }
            if (!(root?["assets"] is JArray assets) || assets.Any(a => !(a is JObject)))
            {
                Debug.LogError("Failed to read data for the AssetBundle '" + (path ?? "memory") + "'.");
                return null;
            }
            string bundleName = (string)root["name"];
            string key = bundleName ?? path ?? "memory:" + Convert.ToBase64String(System.Security.Cryptography.SHA1.Create().ComputeHash(bytes));
            if (loaded.ContainsKey(key))
            {
                Debug.LogError("The AssetBundle '" + (path ?? bundleName) + "' can't be loaded because another AssetBundle with the same files is already loaded.");
                return null;
            }
            var bundle = new AssetBundle(key, folder, bundleName ?? fileName, assets.Cast<JObject>().ToList());
            loaded[key] = bundle;
            return bundle;
        }

        public T LoadAsset<T>(string name) where T : Object { return (T)LoadAsset(name, typeof(T)); }

        public Object LoadAsset(string name, Type type)
        {
            if (destroyed || name == null) return null;
            JObject e = entries.FirstOrDefault(x => NameMatches(x, name) && Fits(EntryType(x), type));
            return e == null ? null : Fit(Build(e), type);
        }

        public AssetBundleRequest LoadAssetAsync<T>(string name) { return LoadAssetAsync(name, typeof(T)); }

        public AssetBundleRequest LoadAssetAsync(string name, Type type)
        {
            Object a = LoadAsset(name, type);
            var r = new AssetBundleRequest { asset = a };
            r.Complete();
            return r;
        }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (destroyed) return;
            loaded.Remove(key);
            if (unloadAllLoadedObjects)
                foreach (Object o in made.Values) if (o) DestroyImmediate(o);
            made.Clear();
            DestroyNow();
        }

        public static void UnloadAllAssetBundles(bool unloadAllObjects)
        {
            foreach (AssetBundle b in loaded.Values.ToArray()) b.Unload(unloadAllObjects);
        }

        static bool NameMatches(JObject e, string name)
        {
            string n = (string)e["name"];
            if (n == null) return false;
            return string.Equals(n, name, StringComparison.OrdinalIgnoreCase)
                || string.Equals(n, Path.GetFileNameWithoutExtension(name), StringComparison.OrdinalIgnoreCase);
        }

        static Type EntryType(JObject e) { return BundleTypes.Find((string)e["type"]); }

        static bool Fits(Type entryType, Type wanted)
        {
            if (entryType == null) return false;
            return wanted.IsAssignableFrom(entryType) || (entryType == typeof(GameObject) && typeof(Component).IsAssignableFrom(wanted));
        }

        internal static Object Fit(Object o, Type t)
        {
            if (o == null || t.IsInstanceOfType(o)) return o;
            if (o is GameObject g && typeof(Component).IsAssignableFrom(t)) return g.GetComponent(t);
            if (o is Component c && t == typeof(GameObject)) return c.gameObject;
            return null;
        }

        internal Object FindAsset(string name, Type type)
        {
            JObject e = entries.FirstOrDefault(x => NameMatches(x, name) && Fits(EntryType(x), type));
            if (e == null) { Debug.LogError("AssetBundle '" + this.name + "' has no asset '" + name + "' of type " + type.Name); return null; }
            return Fit(Build(e), type);
        }
    }
}
