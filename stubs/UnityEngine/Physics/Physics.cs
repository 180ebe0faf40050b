// Stand-in for Unity's 3-D physics queries: Physics.Raycast against the world bounds (axis-aligned boxes) of the
// enabled colliders on active objects; the nearest hit in front of the ray's origin wins.
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        // World-space axis-aligned box around the collider.
        public Bounds bounds { get { return WorldBounds(); } }

        internal virtual Bounds WorldBounds() { return new Bounds(transform.position, Vector3.zero); }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        // The box (center, size in local space) through the transform: its corners' world extent.
        internal override Bounds WorldBounds()
        {
            Vector3 h = size * 0.5f;
            var b = new Bounds(transform.TransformPoint(center), Vector3.zero);
            for (int i = 0; i < 8; i++)
                b.Encapsulate(transform.TransformPoint(center + new Vector3((i & 1) == 0 ? -h.x : h.x, (i & 2) == 0 ? -h.y : h.y, (i & 4) == 0 ? -h.z : h.z)));
            return b;
        }
    }

    public static class Physics
    {
        // A collider whose box holds the ray's origin is not hit, as in Unity.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity)
        {
            hitInfo = default(RaycastHit);
            bool hit = false;
            float best = maxDistance;
            foreach (Collider c in Engine.LiveComponents(typeof(Collider)).Cast<Collider>())
            {
                if (!c.enabled || !c.bounds.IntersectRay(ray, out float d) || d < 0f || d > best) continue;
                if (hit && d == best) continue;
                best = d;
                hit = true;
                hitInfo = new RaycastHit { collider = c };
            }
            return hit;
        }
    }
}
