// Stand-in for Unity's Input, Touch, TouchPhase and KeyCode: the state is set by the host through
// UnityEngine.StandIn.HostInput and advanced once per frame by Input.EndFrame, which the engine loop calls at
// frame end (Began/Moved touches become Stationary, Ended/Canceled ones go away, Down/Up flags and deltas clear).
// As on a phone, the mouse follows the first touch (simulateMouseWithTouches).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3, Canceled = 4 }

    public enum KeyCode
    {
        A = 97, B = 98, C = 99, D = 100, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108,
        P = 112, Q = 113, R = 114, S = 115, T = 116, V = 118, W = 119, X = 120, Z = 122,
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        // Unity's default "Mouse X"/"Mouse Y" axes: the pointer's movement this frame in pixels times sensitivity 0.1.
        const float MouseSensitivity = 0.1f;

        static readonly List<Touch> touchList = new List<Touch>();
        static Vector3 mousePos;
        static Vector2 mouseDelta;
        static readonly bool[] held = new bool[3], down = new bool[3], up = new bool[3];
        static readonly HashSet<KeyCode> keysHeld = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();

        public static int touchCount { get { return touchList.Count; } }

        public static Touch[] touches { get { return touchList.ToArray(); } }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touchList.Count) throw new ArgumentException("Index out of bounds.");
            return touchList[index];
        }

        public static Vector3 mousePosition { get { return mousePos; } }

        public static bool GetMouseButton(int button) { return Flag(held, button); }
        public static bool GetMouseButtonDown(int button) { return Flag(down, button); }
        public static bool GetMouseButtonUp(int button) { return Flag(up, button); }

        static bool Flag(bool[] flags, int button) { return button >= 0 && button < flags.Length && flags[button]; }

        public static bool GetKey(KeyCode key) { return keysHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

        public static float GetAxis(string axisName)
        {
            Vector2 d = touchList.Count > 0 ? touchList[0].deltaPosition : mouseDelta;
            if (axisName == "Mouse X") return d.x * MouseSensitivity;
            if (axisName == "Mouse Y") return d.y * MouseSensitivity;
            throw new ArgumentException("Input Axis " + axisName + " is not setup.");
        }

        // Where a pointer is: a negative id is the mouse, otherwise the touch with that fingerId.
        internal static bool PointerPosition(int pointerId, out Vector2 position)
        {
            position = mousePos;
            if (pointerId < 0) return true;
            int i = touchList.FindIndex(t => t.fingerId == pointerId);
            if (i >= 0) position = touchList[i].position;
            return i >= 0;
        }

        // ---- set by the host (HostInput) ----
        // Began starts (or restarts) a finger; other phases move it, adding to this frame's delta. A touch that
        // began this frame stays Began until the frame has seen it, unless it ends.
        internal static void PutTouch(float x, float y, TouchPhase phase, int fingerId)
        {
            var p = new Vector2(x, y);
            int i = touchList.FindIndex(t => t.fingerId == fingerId);
            Touch touch;
            if (i < 0 || phase == TouchPhase.Began)
            {
                touch = new Touch { fingerId = fingerId, position = p, deltaPosition = Vector2.zero, phase = phase };
                if (i < 0) { touchList.Add(touch); i = touchList.Count - 1; }
                else touchList[i] = touch;
            }
            else
            {
                touch = touchList[i];
                touch.deltaPosition += p - touch.position;
                touch.position = p;
                if (touch.phase != TouchPhase.Began || phase == TouchPhase.Ended || phase == TouchPhase.Canceled) touch.phase = phase;
                touchList[i] = touch;
            }
            if (i == 0) Follow(touch);
        }

        static void Follow(Touch t)
        {
            if (t.phase == TouchPhase.Began) MouseMove(t.position.x, t.position.y, false);
            else MouseMove(t.position.x, t.position.y, true);
            if (t.phase == TouchPhase.Began) MouseButton(0, true);
            else if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) MouseButton(0, false);
        }

        internal static void MouseMove(float x, float y, bool addDelta)
        {
            var p = new Vector3(x, y, 0f);
            if (addDelta) mouseDelta += (Vector2)(p - mousePos);
            mousePos = p;
        }

        internal static void MouseButton(int button, bool pressed)
        {
            if (button < 0 || button >= held.Length || held[button] == pressed) return;
            held[button] = pressed;
            if (pressed) down[button] = true; else up[button] = true;
        }

        internal static void Key(KeyCode key, bool pressed)
        {
            if (pressed) { if (keysHeld.Add(key)) keysDown.Add(key); }
            else if (keysHeld.Remove(key)) keysUp.Add(key);
        }

        // Called by the engine loop once at the end of every frame.
        internal static void EndFrame()
        {
            for (int i = touchList.Count - 1; i >= 0; i--)
            {
                Touch t = touchList[i];
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) { touchList.RemoveAt(i); continue; }
                t.phase = TouchPhase.Stationary;
                t.deltaPosition = Vector2.zero;
                touchList[i] = t;
            }
            Array.Clear(down, 0, down.Length);
            Array.Clear(up, 0, up.Length);
            mouseDelta = Vector2.zero;
            keysDown.Clear();
            keysUp.Clear();
        }

        internal static void Reset()
        {
            touchList.Clear();
            mousePos = Vector3.zero;
            Array.Clear(held, 0, held.Length);
            keysHeld.Clear();
            EndFrame();
        }
    }
}
