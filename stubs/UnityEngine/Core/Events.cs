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
        internal List<(Object target, string method, object argument)> persistent = new List<(Object, string, object)>();

        /// <summary>Wires a persistent call: the method of that name on the target (a component, or a GameObject's scripts),
        /// given the event's argument, or the fixed argument when one is set (the Inspector's static parameter).</summary>
        public void AddPersistentListener(Object target, string methodName, object argument = null) { persistent.Add((target, methodName, argument)); }

        protected void InvokePersistent(object arg)
        {
            foreach (var p in persistent.ToArray())
            {
                if (!p.target) continue;
                object a = p.argument ?? arg;
                if (p.target is GameObject g) g.SendMessage(p.method, a, SendMessageOptions.DontRequireReceiver);
                else if (p.target is MonoBehaviour m) Messages.Invoke(m, p.method, a, out _);
            }
        }

        internal UnityEventBase CloneRemapped(Func<object, object> remap)
        {
            var copy = (UnityEventBase)Activator.CreateInstance(GetType(), true);
            copy.persistent = persistent.Select(p => ((Object)remap(p.target), p.method, p.argument)).ToList();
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
