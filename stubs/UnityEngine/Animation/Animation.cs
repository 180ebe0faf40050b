// Stand-in for Unity's legacy Animation component: it holds named AnimationStates for its clips, plays them
// over game time (Time.deltaTime each frame) and sends the clips' AnimationEvents by name to the
// MonoBehaviours on its GameObject. RunUntilIdle waits while a clip that ends by itself is playing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class Animation : Behaviour, IEnumerable
    {
        [SerializeField] AnimationClip m_Animation;
        [SerializeField] List<AnimationClip> m_Animations = new List<AnimationClip>();
        [SerializeField] WrapMode m_WrapMode;
        [SerializeField] bool m_PlayAutomatically = true;
        [NonSerialized] List<AnimationState> states;
        [NonSerialized] int statesOf; // Instantiate copies every field: a clone builds its own states

        static Animation()
        {
            Engine.AddPendingCheck(() => Engine.LiveComponents(typeof(Animation)).OfType<Animation>().Any(a => a.isActiveAndEnabled && a.PlaysToAnEnd));
        }

        public AnimationClip clip { get { return m_Animation; } set { m_Animation = value; } }

        public bool playAutomatically { get { return m_PlayAutomatically; } set { m_PlayAutomatically = value; } }

        // Also sets the wrap mode of every state; new states take the clip's own mode unless it is Default.
        public WrapMode wrapMode
        {
            get { return m_WrapMode; }
            set { m_WrapMode = value; foreach (AnimationState s in States) s.mode = value; }
        }

        public bool isPlaying { get { return States.Any(s => s.playing); } }

        public AnimationState this[string name] { get { return States.FirstOrDefault(s => s.name == name); } }

        public IEnumerator GetEnumerator() { return States.ToList().GetEnumerator(); }

        List<AnimationState> States
        {
            get
            {
                if (states != null && statesOf == GetInstanceID()) return states;
                states = new List<AnimationState>();
                statesOf = GetInstanceID();
                if (m_Animations == null) m_Animations = new List<AnimationClip>();
                foreach (AnimationClip c in m_Animations.Concat(new[] { m_Animation }))
                    if (c != null && !states.Any(s => s.name == c.name)) states.Add(NewState(c, c.name));
                return states;
            }
        }

        AnimationState NewState(AnimationClip c, string name)
        {
            return new AnimationState(this, c, name, c.wrapMode != WrapMode.Default ? c.wrapMode : m_WrapMode);
        }

        // A clip added under another name is a copy of it bearing that name, as in Unity.
        public void AddClip(AnimationClip clip, string newName)
        {
            if (clip == null) throw new NullReferenceException("AddClip: clip is null");
            AnimationState old = this[newName];
            if (old != null && ReferenceEquals(old.clip, clip)) return;
            if (old != null) { old.playing = false; old.owner = null; states.Remove(old); }
            AnimationClip c = clip;
            if (clip.name != newName)
            {
                c = new AnimationClip { name = newName, length = clip.length, frameRate = clip.frameRate, wrapMode = clip.wrapMode };
                c.events = clip.events;
            }
            if (!m_Animations.Contains(c)) m_Animations.Add(c);
            States.Add(NewState(c, newName));
        }

        public void RemoveClip(AnimationClip clip)
        {
            foreach (AnimationState s in States.Where(s => ReferenceEquals(s.clip, clip)).ToList())
            {
                s.playing = false; s.owner = null; states.Remove(s);
            }
            m_Animations.Remove(clip);
        }

        public bool Play()
        {
            if (m_Animation == null) return false;
            AnimationState s = States.FirstOrDefault(x => ReferenceEquals(x.clip, m_Animation)) ?? this[m_Animation.name];
            return s != null ? Play(s) : Missing(m_Animation.name);
        }

        public bool Play(string animation)
        {
            AnimationState s = this[animation];
            return s != null ? Play(s) : Missing(animation);
        }

        bool Missing(string name)
        {
            Debug.LogWarning("The animation state " + name + " could not be played because it couldn't be found!");
            return false;
        }

        // Other states stop; a state already playing goes on without rewinding.
        bool Play(AnimationState s)
        {
            // Every other playing state stops, whatever its layer, whereas Unity's default
            // PlayMode.StopSameLayer stops only states on the same layer.
            foreach (AnimationState o in States) if (o != s && o.playing) { o.playing = false; o.time = 0f; }
            if (!s.playing) { s.playing = true; s.fresh = true; }
            return true;
        }

        // Stopping rewinds.
        public void Stop()
        {
            foreach (AnimationState s in States) { s.playing = false; s.time = 0f; }
        }

        bool PlaysToAnEnd { get { return States.Any(s => s.playing && s.speed > 0f && s.EffectiveWrap == WrapMode.Once); } }

        internal override void EngineOnEnable()
        {
            if (m_PlayAutomatically && m_Animation != null) Play();
        }

        internal override void EngineUpdate()
        {
            float dt = Time.deltaTime;
            foreach (AnimationState s in States.Where(x => x.playing).ToList())
            {
                if (!this) return;
                if (s.owner != this || !s.playing) continue;
                Advance(s, dt);
            }
        }

        /// <summary>
        /// Only the state's time moves and due events fire; unlike Unity, no curve of the clip is
        /// sampled or applied to the object.
        /// </summary>
        void Advance(AnimationState s, float dt)
        {
            float length = s.length, from = s.time, to = from + dt * s.speed;
            bool inclusive = s.fresh;
            s.fresh = false;
            var due = new List<KeyValuePair<float, AnimationEvent>>();
            List<AnimationEvent> evs = s.clip.EventList;
            WrapMode mode = s.EffectiveWrap;
            if (mode == WrapMode.Once || mode == WrapMode.ClampForever || length <= 0f)
            {
                float end = Math.Min(to, length);
                foreach (AnimationEvent e in evs)
                    if ((inclusive ? e.time >= from : e.time > from) && e.time <= end) due.Add(new KeyValuePair<float, AnimationEvent>(e.time, e));
                if (mode == WrapMode.Once && to >= length && s.speed > 0f) { s.playing = false; s.time = 0f; }
                else s.time = to;
            }
            else
            {
                // Looping: the unwrapped time crosses each event once per lap.
                foreach (AnimationEvent e in evs)
                {
                    double k = Math.Ceiling((from - e.time) / length);
                    for (double at = k * length + e.time; at <= to; at += length)
                    {
                        if (at < from || (at == from && !inclusive)) continue;
                        due.Add(new KeyValuePair<float, AnimationEvent>((float)at, e));
                    }
                }
                s.time = to;
            }
            foreach (var d in due.OrderBy(p => p.Key))
            {
                if (!this) return;
                Fire(d.Value, s.clip);
            }
        }

        // Unity passes the event itself to a method taking an AnimationEvent, else the parameter of the
        // method's type; a method without parameters is called as it is.
        void Fire(AnimationEvent e, AnimationClip c)
        {
            bool received = false;
            foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
            {
                if (!mb) continue;
                MethodInfo m = Messages.Find(mb.GetType(), e.functionName, 1);
                if (m == null) continue;
                received = true;
                ParameterInfo[] ps = m.GetParameters();
                object[] args = new object[ps.Length];
                if (ps.Length == 1)
                {
                    Type pt = ps[0].ParameterType;
                    if (pt == typeof(AnimationEvent)) args[0] = e;
                    else if (pt == typeof(string)) args[0] = e.stringParameter;
                    else if (pt == typeof(float)) args[0] = e.floatParameter;
                    else if (pt == typeof(int)) args[0] = e.intParameter;
                    else if (pt.IsEnum) args[0] = Enum.ToObject(pt, e.intParameter);
                    else if (typeof(Object).IsAssignableFrom(pt) && (e.objectReferenceParameter == null || pt.IsInstanceOfType(e.objectReferenceParameter))) args[0] = e.objectReferenceParameter;
                    else { Debug.LogError("Failed to call AnimationEvent " + e.functionName + " of class " + mb.GetType().Name + ": unsupported parameter type " + pt.Name); continue; }
                }
                try { m.Invoke(mb, args); }
                catch (TargetInvocationException x) { Engine.LogException(x.InnerException); }
            }
            if (!received)
                Debug.LogError("'" + name + "' AnimationEvent '" + e.functionName + "' on animation '" + c.name + "' has no receiver! Are you missing a component?");
        }

        internal override void EngineOnDestroy()
        {
            foreach (AnimationState s in States) { s.playing = false; s.owner = null; }
        }
    }
}
