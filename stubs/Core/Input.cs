// Stand-in for the Unity engine's Input (keys and touches fed by the host for the next frame; mouse follows the first touch).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>(), lastDown = new HashSet<KeyCode>();
        static Touch[] pendingTouches, current = new Touch[0];
        static Vector3 lastMouse;

        public static bool multiTouchEnabled = true;

        public static void SetKeyDown(KeyCode key) { pendingKeys.Add(key); }
        public static void SetTouches(params Touch[] touches) { pendingTouches = touches; }

        internal static void BeginFrame()
        {
            keysDown = pendingKeys;
            keysUp = lastDown;
            keysUp.ExceptWith(keysDown);
            pendingKeys = new HashSet<KeyCode>();
            current = pendingTouches ?? new Touch[0];
            pendingTouches = null;
            if (current.Length > 0) lastMouse = new Vector3(current[0].position.x, current[0].position.y, 0f);
        }
        internal static void EndFrame() { lastDown = keysDown; keysDown = new HashSet<KeyCode>(); keysUp = new HashSet<KeyCode>(); current = new Touch[0]; }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        /// <summary>
        /// This reads the same set as GetKeyDown, so a key counts as held only in the frame it was
        /// fed, unlike Unity, where GetKey stays true for as long as the key is held down.
        /// </summary>
        public static bool GetKey(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
        public static bool anyKeyDown { get { return keysDown.Count > 0 || GetMouseButtonDown(0); } }

        public static int touchCount { get { return current.Length; } }
        public static Touch[] touches { get { return (Touch[])current.Clone(); } }
        public static Touch GetTouch(int index) { return current[index]; }

        static bool FirstTouchIn(int button, params TouchPhase[] phases)
        {
            if (button != 0 || current.Length == 0) return false;
            foreach (TouchPhase p in phases) if (current[0].phase == p) return true;
            return false;
        }
        public static bool GetMouseButtonDown(int button) { return FirstTouchIn(button, TouchPhase.Began); }
        public static bool GetMouseButton(int button) { return FirstTouchIn(button, TouchPhase.Began, TouchPhase.Moved, TouchPhase.Stationary); }
        public static bool GetMouseButtonUp(int button) { return FirstTouchIn(button, TouchPhase.Ended, TouchPhase.Canceled); }
        public static Vector3 mousePosition { get { return lastMouse; } }
    }
}
