// Stand-in for Unity's EventSystem, raycasters and pointer event data: RaycastAll asks every active
// GraphicRaycaster which Graphics of its canvas lie under a screen point, topmost (last drawn) first; the current
// EventSystem sends the first touch's events to EventTriggers as the touch input module does.
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public struct RaycastResult
    {
        public GameObject gameObject { get; set; }
    }

    public abstract class BaseRaycaster : UIBehaviour
    {
        public abstract void Raycast(PointerEventData eventData, List<RaycastResult> resultAppendList);
    }

    public class EventSystem : UIBehaviour
    {
        static EventSystem chosen;

        // The one set last, else the first active and enabled one.
        public static EventSystem current
        {
            get
            {
                if (chosen != null && chosen.isActiveAndEnabled) return chosen;
                return Engine.LiveComponents(typeof(EventSystem)).Cast<EventSystem>().FirstOrDefault(e => e.isActiveAndEnabled);
            }
            set { chosen = value; }
        }

        // -1 (or any negative id) is the mouse; otherwise the touch with that fingerId, false when there is none.
        public bool IsPointerOverGameObject(int pointerId)
        {
            if (!Input.PointerPosition(pointerId, out Vector2 pos)) return false;
            var results = new List<RaycastResult>();
            RaycastAll(new PointerEventData(this) { position = pos }, results);
            return results.Count > 0;
        }

        EventTrigger pressed;
        bool dragging;

        // After the scripts' Update: a press goes to the EventTrigger on or above the topmost object under it, which
        // then takes BeginDrag once and Drag (with the frame's move as delta) for each move, and on release EndDrag
        // after a drag, else PointerClick when released over it.
        void LateUpdate()
        {
            if (current != this || Input.touchCount == 0) return;
            Touch t = Input.GetTouch(0);
            var data = new PointerEventData(this) { position = t.position, delta = t.deltaPosition };
            if (t.phase == TouchPhase.Began)
            {
                pressed = Hit(data);
                dragging = false;
                if (pressed) pressed.Execute(EventTriggerType.PointerDown, data);
                return;
            }
            if (!pressed) return;
            if (t.phase != TouchPhase.Ended && t.phase != TouchPhase.Canceled)
            {
                if (t.deltaPosition == Vector2.zero) return;
                if (!dragging) pressed.Execute(EventTriggerType.BeginDrag, data);
                dragging = true;
                pressed.Execute(EventTriggerType.Drag, data);
                return;
            }
            EventTrigger p = pressed;
            pressed = null;
            if (dragging) p.Execute(EventTriggerType.EndDrag, data);
            else if (Hit(data) == p) p.Execute(EventTriggerType.PointerClick, data);
        }

        EventTrigger Hit(PointerEventData data)
        {
            var results = new List<RaycastResult>();
            RaycastAll(data, results);
            return results.Count > 0 ? results[0].gameObject.GetComponentInParent<EventTrigger>() : null;
        }

        public void RaycastAll(PointerEventData eventData, List<RaycastResult> raycastResults)
        {
            raycastResults.Clear();
            foreach (BaseRaycaster r in Engine.LiveComponents(typeof(BaseRaycaster)).Cast<BaseRaycaster>())
                if (r.IsActive()) r.Raycast(eventData, raycastResults);
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : EventSystems.BaseRaycaster
    {
        // Graphics of this canvas (not of canvases nested in it) under the point; depth is draw order
        // (hierarchy order, children after their parent), results sorted topmost first.
        public override void Raycast(EventSystems.PointerEventData eventData, List<EventSystems.RaycastResult> resultAppendList)
        {
            Canvas canvas = GetComponent<Canvas>();
            if (canvas == null) return;
            canvas.FitScreen();
            var hits = new List<KeyValuePair<Graphic, int>>();
            int depth = 0;
            Collect(canvas.transform, true, eventData.position, hits, ref depth);
            foreach (var h in hits.OrderByDescending(h => h.Value))
                resultAppendList.Add(new EventSystems.RaycastResult { gameObject = h.Key.gameObject });
        }

        static void Collect(Transform t, bool root, Vector2 point, List<KeyValuePair<Graphic, int>> hits, ref int depth)
        {
            if (!t.gameObject.activeInHierarchy || (!root && t.GetComponent<Canvas>() != null)) return;
            Graphic g = t.GetComponent<Graphic>();
            if (g != null && g.isActiveAndEnabled)
            {
                int d = depth++;
                if (g.HitTest(point, null)) hits.Add(new KeyValuePair<Graphic, int>(g, d));
            }
            for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i), false, point, hits, ref depth);
        }
    }
}
