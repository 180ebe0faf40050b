// Stand-in for Unity's UnityEvent: runtime listeners (AddListener) plus persistent calls (a target object
// and a method name, as the Inspector wires them), which Instantiate re-maps onto the clone.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    public abstract class UnityEventBase
    {
        internal List<KeyValuePair<Object, string>> persistent = new List<KeyValuePair<Object, string>>();

        /// <summary>Wires a persistent call: the method of that name on the target (a component, or a GameObject's scripts).</summary>
        public void AddPersistentListener(Object target, string methodName) { persistent.Add(new KeyValuePair<Object, string>(target, methodName)); }

        protected void InvokePersistent(object arg)
        {
            foreach (var p in persistent.ToArray())
            {
                if (!p.Key) continue;
                if (p.Key is GameObject g) g.SendMessage(p.Value, arg, SendMessageOptions.DontRequireReceiver);
                else if (p.Key is MonoBehaviour m) Messages.Invoke(m, p.Value, arg, out _);
            }
        }

        internal UnityEventBase CloneRemapped(Func<object, object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.persistent = persistent.Select(p => new KeyValuePair<Object, string>((Object)remap(p.Key), p.Value)).ToList();
            return copy;
        }
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call) { listeners.Add(call); }

        public void Invoke()
        {
            InvokePersistent(null);
            foreach (UnityAction a in listeners.ToArray()) a();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        readonly List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

        public void AddListener(UnityAction<T0> call) { listeners.Add(call); }

        public void Invoke(T0 arg0)
        {
            InvokePersistent(arg0);
            foreach (UnityAction<T0> a in listeners.ToArray()) a(arg0);
        }
    }
}
