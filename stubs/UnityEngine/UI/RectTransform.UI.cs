// Stand-in for Unity's RectTransform layout members and RectTransformUtility.
// Plain convention used by every UI hit test here: anchors sit at the parent's pivot, so anchoredPosition is
// localPosition's x,y and rect is sizeDelta around the pivot; a root Canvas is a screen-space overlay that
// places itself at (Screen.width/2, Screen.height/2) with size (Screen.width, Screen.height) and scale 1, so
// a UI object's world x,y are screen pixels (origin bottom-left), as in Unity's overlay canvas.
using System;

namespace UnityEngine
{
    public sealed partial class RectTransform
    {
        public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Rect rect { get { Vector2 s = sizeDelta, p = pivot; return new Rect(-p.x * s.x, -p.y * s.y, s.x, s.y); } }
    }

    public static class RectTransformUtility
    {
        // With no camera (overlay canvas) the ray starts 100 units in front of the screen point, as in Unity.
        public static Ray ScreenPointToRay(Camera cam, Vector2 screenPos)
        {
            if (cam != null) return cam.ScreenPointToRay(screenPos);
            return new Ray(new Vector3(screenPos.x, screenPos.y, -100f), Vector3.forward);
        }

        // Where the screen point's ray meets the rectangle's plane, in the rectangle's local space.
        internal static bool ScreenPointToLocalPoint(RectTransform rt, Vector2 screenPoint, Camera cam, out Vector2 local)
        {
            local = Vector2.zero;
            Ray ray = ScreenPointToRay(cam, screenPoint);
            Vector3 normal = rt.rotation * Vector3.back;
            float denom = Vector3.Dot(ray.direction, normal);
            if (Math.Abs(denom) < 1e-6f) return false;
            float t = Vector3.Dot(rt.position - ray.origin, normal) / denom;
            if (t < 0f) return false;
            local = rt.InverseTransformPoint(ray.GetPoint(t));
            return true;
        }

        internal static bool RectangleContainsScreenPoint(RectTransform rt, Vector2 screenPoint, Camera cam)
        {
            return ScreenPointToLocalPoint(rt, screenPoint, cam, out Vector2 local) && rt.rect.Contains(local);
        }
    }
}
