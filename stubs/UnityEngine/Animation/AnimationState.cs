// Stand-in for Unity's TrackedReference and legacy AnimationState: one clip's playback in an Animation
// (time runs on, unwrapped, for looping clips as in Unity); a state removed from its Animation compares
// equal to null.
namespace UnityEngine
{
    public class TrackedReference
    {
        internal virtual bool IsAlive { get { return true; } }

        static bool IsNull(TrackedReference r) { return ReferenceEquals(r, null) || !r.IsAlive; }

        public static bool operator ==(TrackedReference x, TrackedReference y)
        {
            bool xn = IsNull(x), yn = IsNull(y);
            if (xn || yn) return xn && yn;
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(TrackedReference x, TrackedReference y) { return !(x == y); }

        public static implicit operator bool(TrackedReference exists) { return !IsNull(exists); }

        public override bool Equals(object o) { return o is TrackedReference r ? this == r : o == null && IsNull(this); }

        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
    }

    public sealed class AnimationState : TrackedReference
    {
        internal Animation owner;
        internal bool playing;
        internal bool fresh;      // no update yet since Play: events at the start time fire too
        internal WrapMode mode;
        float t;

        internal AnimationState(Animation owner, AnimationClip clip, string name, WrapMode mode)
        {
            this.owner = owner; this.clip = clip; this.name = name; this.mode = mode;
        }

        internal override bool IsAlive { get { return owner != null && owner; } }

        public AnimationClip clip { get; }
        public string name { get; set; }
        public float speed { get; set; } = 1f;
        public float length { get { return clip != null ? clip.length : 0f; } }

        // Setting time jumps: events between the old and the new time do not fire.
        public float time { get { return t; } set { t = value; } }

        public float normalizedTime
        {
            get { return length > 0f ? t / length : 0f; }
            set { t = value * length; }
        }

        internal WrapMode EffectiveWrap { get { return mode == WrapMode.Default ? WrapMode.Once : mode; } }
    }
}
