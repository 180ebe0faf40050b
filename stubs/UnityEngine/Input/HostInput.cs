// Stand-in for the user's fingers: what the host (player commands, tests) sets in Input between frames, and
// presses of UI Buttons and Toggles. Call on the main thread between frames; Drag and Key run frames.
using UnityEngine.UI;

namespace UnityEngine.StandIn
{
    public static class HostInput
    {
        // One finger: Began puts it down, Moved/Stationary moves it, Ended/Canceled lifts it (gone after the next frame).
        public static void Touch(float x, float y, TouchPhase phase, int fingerId = 0) { Input.PutTouch(x, y, phase, fingerId); }

        // Down at (x0,y0) for a frame, `steps` frames of equal moves to (x1,y1), then up there for a frame.
        public static void Drag(float x0, float y0, float x1, float y1, int steps = 5)
        {
            Touch(x0, y0, TouchPhase.Began);
            Engine.Frame();
            for (int i = 1; i <= steps; i++)
            {
                float f = (float)i / steps;
                Touch(x0 + (x1 - x0) * f, y0 + (y1 - y0) * f, TouchPhase.Moved);
                Engine.Frame();
            }
            Touch(x1, y1, TouchPhase.Ended);
            Engine.Frame();
        }

        public static void KeyDown(KeyCode key) { Input.Key(key, true); }
        public static void KeyUp(KeyCode key) { Input.Key(key, false); }

        // Key down for one frame, up the next.
        public static void Key(KeyCode key)
        {
            KeyDown(key);
            Engine.Frame();
            KeyUp(key);
            Engine.Frame();
        }

        // A click on the object: as Unity's event system, the first Button or Toggle on it or its parents takes it;
        // a Button invokes onClick, a Toggle flips isOn. False when none is found or it is inactive or not interactable.
        public static bool Press(GameObject go)
        {
            for (Transform t = go != null ? go.transform : null; t != null; t = t.parent)
            {
                Button b = t.GetComponent<Button>();
                if (b != null) return b.Press();
                Toggle tg = t.GetComponent<Toggle>();
                if (tg != null) return tg.Press();
            }
            return false;
        }
    }
}
