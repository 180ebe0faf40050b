// Stand-in for Unity's AnimationClip, AnimationEvent and WrapMode: a clip has a length, a frame rate, a wrap
// mode and its events; there are no curves, so length is set by whoever builds the clip (bundle, scene).
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum WrapMode { Default = 0, Once = 1, Loop = 2, ClampForever = 8 }

    public sealed class AnimationEvent
    {
        public float time { get; set; }
        public string functionName { get; set; } = "";
        public string stringParameter { get; set; } = "";
        public float floatParameter { get; set; }
        public int intParameter { get; set; }
        public Object objectReferenceParameter { get; set; }
    }

    public sealed class AnimationClip : Object
    {
        [SerializeField] List<AnimationEvent> m_Events = new List<AnimationEvent>();

        public float length { get; set; }
        public float frameRate { get; set; } = 60f;
        public WrapMode wrapMode { get; set; }

        // A copy, as in Unity: changing the array does not change the clip.
        public AnimationEvent[] events
        {
            get { return m_Events.ToArray(); }
            set { m_Events = (value ?? new AnimationEvent[0]).Where(e => e != null).OrderBy(e => e.time).ToList(); }
        }

        public void AddEvent(AnimationEvent evt)
        {
            if (evt == null) return;
            int i = m_Events.Count;
            while (i > 0 && m_Events[i - 1].time > evt.time) i--;
            m_Events.Insert(i, evt);
        }

        internal List<AnimationEvent> EventList { get { return m_Events; } }
    }
}
