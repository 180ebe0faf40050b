// Stand-in for Unity's message dispatch: methods are found by name on the script's class and its bases,
// whatever their visibility, as Unity finds Awake, Update, SendMessage and animation-event receivers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    /// <summary>
    /// Finds a method by name and argument count on the script's class and its bases down to
    /// MonoBehaviour, caches each result per type, name and count (a miss too), and calls the
    /// method with the argument converted to the parameter type.
    /// </summary>
    internal static class Messages
    {
        const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        static readonly Dictionary<(Type, string, int), MethodInfo> cache = new Dictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int argCount)
        {
            var key = (type, name, argCount);
            if (cache.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(Flags))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n == argCount || (argCount == 1 && n == 0)) { found = m; break; }
                }
                if (found != null) break;
            }
            cache[key] = found;
            return found;
        }

        internal static bool Has(MonoBehaviour target, string name) { return Find(target.GetType(), name, 0) != null; }

        /// <summary>Calls the method by name; an IEnumerator result is returned to the caller.</summary>
        internal static object Invoke(MonoBehaviour target, string name, object arg, out bool found)
        {
            MethodInfo m = Find(target.GetType(), name, arg == null ? 0 : 1) ?? (arg == null ? Find(target.GetType(), name, 1) : null);
            found = m != null;
            if (m == null) return null;
            ParameterInfo[] ps = m.GetParameters();
            object[] args = ps.Length == 0 ? new object[0] : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) };
            if (ps.Length == 1 && arg != null && !ps[0].ParameterType.IsInstanceOfType(arg))
            {
                try { args[0] = Convert.ChangeType(arg, ps[0].ParameterType); }
                catch (Exception) { Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name); return null; }
            }
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e) { Engine.LogException(e.InnerException); return null; }
        }

        /// <summary>Sends a message; a method returning IEnumerator is started as a coroutine when asked.</summary>
        internal static bool Send(MonoBehaviour target, string name, object arg, bool startCoroutines)
        {
            object r = Invoke(target, name, arg, out bool found);
            if (startCoroutines && r is IEnumerator e && target.gameObject.activeInHierarchy) target.StartCoroutine(e);
            return found;
        }
    }
}
