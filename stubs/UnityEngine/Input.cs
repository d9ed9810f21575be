// Stand-in for the Unity engine (not Unity itself): the input state that the device commands set
// for one frame at a time (keys, the left mouse button, touches).
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Keeps one frame's keys, touches and left-button state in static collections that internal
    /// code fills and Clear empties; unlike Unity, GetMouseButtonDown never reports any button but
    /// 0.
    /// </summary>
    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1 = 49, Alpha2 = 50, Alpha3 = 51, Alpha4 = 52, Alpha5 = 53, Alpha6 = 54, Alpha7 = 55, Alpha8 = 56, Alpha9 = 57, A = 97, B = 98, C = 99, D = 100, E = 101, F = 102, G = 103, H = 104, I = 105, J = 106, K = 107, L = 108, M = 109, N = 110, O = 111, P = 112, Q = 113, R = 114, S = 115, T = 116, U = 117, V = 118, W = 119, X = 120, Y = 121, Z = 122 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public Vector2 deltaPosition;
        public TouchPhase phase;
        public int tapCount;
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
        internal static readonly List<Touch> touchList = new List<Touch>();
        internal static bool mouseDown;

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount { get { return touchList.Count; } }
        public static Touch[] touches { get { return touchList.ToArray(); } }

        public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseDown; }
        public static Touch GetTouch(int index) { return touchList[index]; }

        internal static void Clear()
        {
            keysDown.Clear();
            touchList.Clear();
            mouseDown = false;
        }
    }
}
