// Stand-in for Unity's UI Graphic, Image, RawImage and Text: what they show is held, not drawn; a Graphic is hit
// where its rect covers the screen point (and, for an Image with alphaHitTestMinimumThreshold, where its sprite
// is opaque enough).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        [SerializeField] Color m_Color = Color.white;

        public virtual Color color { get { return m_Color; } set { m_Color = value; } }

        public RectTransform rectTransform { get { return transform as RectTransform; } }

        // As Unity's Graphic.Raycast: inside the rect, and accepted by the Images on the way up to the canvas.
        internal bool HitTest(Vector2 screenPoint, Camera cam)
        {
            RectTransform rt = rectTransform;
            if (rt == null || !RectTransformUtility.RectangleContainsScreenPoint(rt, screenPoint, cam)) return false;
            for (Transform t = transform; t != null; t = t.parent)
            {
                foreach (Image img in t.GetComponents<Image>())
                    if (img.isActiveAndEnabled && !img.AlphaHit(screenPoint, cam)) return false;
                if (t.GetComponent<Canvas>() != null) break;
            }
            return true;
        }
    }

    public class Image : Graphic
    {
        public Sprite sprite { get; set; }
        public float alphaHitTestMinimumThreshold { get; set; }

        // The sprite is taken as stretched over the rect; the texel under the point must reach the threshold.
        internal bool AlphaHit(Vector2 screenPoint, Camera cam)
        {
            float threshold = alphaHitTestMinimumThreshold;
            if (threshold <= 0f) return true;
            if (threshold > 1f) return false;
            if (sprite == null || sprite.texture == null) return true;
            RectTransform rt = rectTransform;
            if (rt == null || !RectTransformUtility.ScreenPointToLocalPoint(rt, screenPoint, cam, out Vector2 local)) return false;
            Rect r = rt.rect, sr = sprite.rect;
            if (r.width <= 0f || r.height <= 0f) return false;
            float u = Mathf.Clamp01((local.x - r.x) / r.width), v = Mathf.Clamp01((local.y - r.y) / r.height);
            int px = Mathf.Clamp(Mathf.FloorToInt(sr.x + u * sr.width), (int)sr.x, (int)sr.xMax - 1);
            int py = Mathf.Clamp(Mathf.FloorToInt(sr.y + v * sr.height), (int)sr.y, (int)sr.yMax - 1);
            return sprite.texture.GetPixel(px, py).a >= threshold;
        }
    }

    public class RawImage : Graphic
    {
        public Texture texture { get; set; }
        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";

        public virtual string text { get { return m_Text; } set { m_Text = value ?? ""; } }
    }
}
