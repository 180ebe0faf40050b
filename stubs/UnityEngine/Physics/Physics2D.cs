// Stand-in for Unity's 2-D colliders and collision messages. Each frame every enabled Collider2D on an active
// object finds the other enabled colliders whose world rectangles (the axis-aligned extent of the transformed
// box) touch its own, and sends OnCollisionEnter2D / OnCollisionStay2D / OnCollisionExit2D to its own object.
// As in Unity, a pair collides only when at least one side has a Rigidbody2D (on its object or a parent) and the
// two are not on the same body. Rigidbody2D only marks a body: nothing is simulated or moved.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class Rigidbody2D : Component { }

    public class Collision2D
    {
        internal Collision2D(Collider2D collider) { this.collider = collider; rigidbody = collider.attachedRigidbody; }

        // The incoming side: its collider and body; gameObject is the body's object when it has one, as in Unity.
        public Collider2D collider { get; }
        public Rigidbody2D rigidbody { get; }
        public GameObject gameObject { get { return rigidbody != null ? rigidbody.gameObject : collider.gameObject; } }
    }

    public abstract class Collider2D : Behaviour
    {
        // Contacts as of each collider's last pass; runtime state, kept out of the cloned fields.
        static readonly Dictionary<Collider2D, List<Collider2D>> contacts = new Dictionary<Collider2D, List<Collider2D>>();

        public Vector2 offset { get; set; } = Vector2.zero;

        public Rigidbody2D attachedRigidbody { get { return GetComponentInParent<Rigidbody2D>(); } }

        internal abstract Rect WorldRect();

        internal override void EngineUpdate()
        {
            Rect r = WorldRect();
            Rigidbody2D body = attachedRigidbody;
            var now = new List<Collider2D>();
            foreach (Collider2D o in Engine.LiveComponents(typeof(Collider2D)).Cast<Collider2D>())
            {
                if (o == this || !o.isActiveAndEnabled || o.gameObject == gameObject) continue;
                Rigidbody2D other = o.attachedRigidbody;
                if ((body == null && other == null) || (body != null && body == other)) continue;
                Rect q = o.WorldRect();
                if (r.xMin <= q.xMax && q.xMin <= r.xMax && r.yMin <= q.yMax && q.yMin <= r.yMax) now.Add(o);
            }
            contacts.TryGetValue(this, out List<Collider2D> before);
            before = before ?? new List<Collider2D>();
            contacts[this] = now;
            foreach (Collider2D o in now) Send(before.Contains(o) ? "OnCollisionStay2D" : "OnCollisionEnter2D", o);
            foreach (Collider2D o in before) if (!now.Contains(o)) Send("OnCollisionExit2D", o);
        }

        void Send(string message, Collider2D other)
        {
            if (!destroyed && gameObject.activeInHierarchy)
                gameObject.SendMessage(message, new Collision2D(other), SendMessageOptions.DontRequireReceiver);
        }

        internal override void EngineOnDisable() { contacts.Remove(this); }
        internal override void EngineOnDestroy() { contacts.Remove(this); }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size { get; set; } = Vector2.one;

        internal override Rect WorldRect()
        {
            Vector2 h = size * 0.5f;
            Vector3 p = transform.TransformPoint(offset);
            float x0 = p.x, x1 = p.x, y0 = p.y, y1 = p.y;
            for (int i = 0; i < 4; i++)
            {
                Vector3 c = transform.TransformPoint(new Vector3(offset.x + ((i & 1) == 0 ? -h.x : h.x), offset.y + ((i & 2) == 0 ? -h.y : h.y), 0f));
                x0 = Mathf.Min(x0, c.x); x1 = Mathf.Max(x1, c.x); y0 = Mathf.Min(y0, c.y); y1 = Mathf.Max(y1, c.y);
            }
            return new Rect(x0, y0, x1 - x0, y1 - y0);
        }
    }
}
