// Stand-in for Unity's serializer as Instantiate and AddComponent use it: serialized fields (public or
// [SerializeField], of serializable types) are copied, references into the cloned hierarchy re-mapped,
// and null strings, lists, arrays, [Serializable] classes and UnityEvents given their empty values.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.StandIn;

namespace UnityEngine
{
    internal static class Cloning
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Type[] coreTypes = { typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform), typeof(GameObject) };
        static readonly Assembly engine = typeof(Object).Assembly;

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(object) && !coreTypes.Contains(t); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(Flags))
                    if (!f.IsLiteral && !f.IsInitOnly || (f.IsInitOnly && t.Assembly == engine)) yield return f;
        }

        static bool Serialized(FieldInfo f)
        {
            if (f.DeclaringType.Assembly == engine) return !typeof(Delegate).IsAssignableFrom(f.FieldType) && !f.IsNotSerialized;
            if (f.IsNotSerialized || f.IsInitOnly) return false;
            if (!f.IsPublic && !Attribute.IsDefined(f, typeof(SerializeField))) return false;
            return SerializableType(f.FieldType);
        }

        static bool SerializableType(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && SerializableType(t.GetElementType());
            // Lists and arrays nest here, so a list of lists counts as serialized and is copied,
            // while Unity's serializer skips nested collections.
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return SerializableType(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t.IsGenericType) return typeof(UnityEventBase).IsAssignableFrom(t);
            if (t.Assembly == engine && t.IsValueType) return true;
            return t.IsSerializable || typeof(UnityEventBase).IsAssignableFrom(t);
        }

        /// <summary>Gives null serialized fields of a new script the values Unity's serializer gives them.</summary>
        internal static void DefaultSerializedFields(object o)
        {
            if (o.GetType().Assembly == engine) return;
            foreach (FieldInfo f in Fields(o.GetType()))
                if (f.GetValue(o) == null && Serialized(f))
                {
                    object v = EmptyValue(f.FieldType);
                    if (v != null) f.SetValue(o, v);
                }
        }

        static object EmptyValue(Type t)
        {
            if (t == typeof(string)) return "";
            if (t.IsArray) return Array.CreateInstance(t.GetElementType(), 0);
            if (typeof(Object).IsAssignableFrom(t) || t.IsAbstract) return null;
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(t);
            if (t.GetConstructor(Type.EmptyTypes) == null) return null;
            object v = Activator.CreateInstance(t);
            if (!typeof(UnityEventBase).IsAssignableFrom(t)) DefaultSerializedFields(v);
            return v;
        }

        internal static GameObject CloneHierarchy(GameObject source, Transform parent, bool worldStays, Vector3? position, Quaternion? rotation)
        {
            var map = new Dictionary<object, object>();
            GameObject clone = Mirror(source, map);
            foreach (var pair in map.ToArray())
                if (pair.Key is Component sc) CopyFields(sc, pair.Value, map, false);
            clone.name = source.name + "(Clone)";
            Transform ct = clone.transform, st = source.transform;
            if (parent != null)
            {
                ct.SetParentSilently(parent);
                if (worldStays) { ct.position = st.position; ct.rotation = st.rotation; }
            }
            else Engine.AddRoot(clone);
            if (position.HasValue) { ct.position = position.Value; ct.rotation = rotation.Value; }
            Engine.Activate(clone, true);
            return clone;
        }

        static GameObject Mirror(GameObject src, Dictionary<object, object> map)
        {
            var g = new GameObject(src.name, false, src.transform is RectTransform);
            g.activeSelfFlag = src.activeSelfFlag;
            g.tag = src.tag;
            g.layer = src.layer;
            map[src] = g;
            map[src.transform] = g.transform;
            g.transform.CopyLocal(src.transform);
            foreach (Component c in src.components.Skip(1).ToArray())
            {
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                cc.gameObject = g;
                if (c is Behaviour b) ((Behaviour)cc).SetEnabledSilently(b.enabled);
                g.components.Add(cc);
                Engine.Register(cc);
                map[c] = cc;
            }
            foreach (Transform child in src.transform.children.ToArray())
            {
                GameObject cg = Mirror(child.gameObject, map);
                cg.transform.SetParentSilently(g.transform);
            }
            return g;
        }

        internal static void CopyFields(object src, object dst, Dictionary<object, object> map, bool all)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
            {
                if (!all && !Serialized(f)) continue;
                if (typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                f.SetValue(dst, Remap(f.GetValue(src), map));
            }
        }

        static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            // Structs pass through unchanged, so a reference into the cloned hierarchy held inside
            // a struct still points at the source object, whereas Unity re-maps it.
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is UnityEventBase ev) return ev.CloneRemapped(x => Remap(x, map));
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(t.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
                return copy;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                foreach (object e in (IList)v) list.Add(Remap(e, map));
                return list;
            }
            if (t.IsSerializable && t.GetConstructor(Type.EmptyTypes) != null)
            {
                object copy = Activator.CreateInstance(t);
                CopyFields(v, copy, map, false);
                return copy;
            }
            return v;
        }
    }

    public partial class Transform
    {
        internal void CopyLocal(Transform src) { localPosition = src.localPosition; localRotation = src.localRotation; localScale = src.localScale; }
    }
}
