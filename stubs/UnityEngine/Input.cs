// Stands in for UnityEngine.Input: one finger (also the mouse's left button) and key taps, fed by the host.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position, deltaPosition;
        public TouchPhase phase;
    }

    public enum KeyCode
    {
        None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        Mouse0 = 323
    }

    public static class Input
    {
        internal static Vector2? s_next;
        internal static List<KeyCode> s_tapped = new List<KeyCode>();
        static Vector2? s_cur;
        static Touch[] s_touches = new Touch[0];
        static bool s_down, s_up;
        static List<KeyCode> s_keys = new List<KeyCode>(), s_released = new List<KeyCode>();

        /// <summary>
        /// The flag is only stored, and touch handling stays single-finger whatever it is set to.
        /// </summary>
        public static bool multiTouchEnabled { get; set; } = true;
        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => s_touches.Length;
        public static Touch GetTouch(int index) => s_touches[index];
        /// <summary>
        /// Only button 0 is tracked, so right and middle buttons always read false, unlike Unity.
        /// </summary>
        public static bool GetMouseButton(int button) => button == 0 && s_cur != null;
        public static bool GetMouseButtonDown(int button) => button == 0 && s_down;
        public static bool GetMouseButtonUp(int button) => button == 0 && s_up;
        public static bool GetKeyDown(KeyCode key) => s_keys.Contains(key);
        public static bool GetKeyUp(KeyCode key) => s_released.Contains(key);

        internal static void BeginFrame()
        {
            var prev = s_cur;
            s_cur = s_next;
            s_down = prev == null && s_cur != null;
            s_up = prev != null && s_cur == null;
            if (s_cur is Vector2 p)
            {
                mousePosition = p;
                var phase = prev == null ? TouchPhase.Began : prev.Value == p ? TouchPhase.Stationary : TouchPhase.Moved;
                // A held mouse button shows up as a touch, so touchCount is 1. Unity's touchCount
                // does not count the mouse.
                s_touches = new[] { new Touch { position = p, deltaPosition = prev == null ? Vector2.zero : p - prev.Value, phase = phase } };
            }
            else s_touches = prev is Vector2 q ? new[] { new Touch { position = q, phase = TouchPhase.Ended } } : new Touch[0];
            s_released = s_keys;
            s_keys = s_tapped;
            s_tapped = new List<KeyCode>();
        }
    }
}
