// Stand-in for UnityEngine's Input, Touch, TouchPhase and KeyCode: touches and key presses fed by the host.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Unity's TouchPhase also has Stationary and Canceled, and there Ended is 3, after Stationary.
    /// Here Ended is 2, and BeginFrame never sets Moved.
    /// </summary>
    public enum TouchPhase { Began, Moved, Ended }

    public enum KeyCode
    {
        Return = 13, Escape = 27, Space = 32,
        Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
        UpArrow = 273, DownArrow, RightArrow, LeftArrow,
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public int fingerId { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly List<Vector2> s_queuedTouches = new List<Vector2>();
        static readonly List<KeyCode> s_queuedKeys = new List<KeyCode>();
        static List<Touch> s_touches = new List<Touch>();
        static List<Touch> s_began = new List<Touch>();
        static int s_fingers;
        static HashSet<KeyCode> s_down = new HashSet<KeyCode>(), s_up = new HashSet<KeyCode>(), s_lastDown = new HashSet<KeyCode>();

        public static int touchCount { get { return s_touches.Count; } }
        public static Touch GetTouch(int index) { return s_touches[index]; }
        public static bool GetKeyDown(KeyCode key) { return s_down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_up.Contains(key); }

        internal static void QueueTouch(Vector2 position) { s_queuedTouches.Add(position); }
        internal static void QueueKey(KeyCode key) { s_queuedKeys.Add(key); }

        // Last frame's new touches end now; queued ones begin, each with a finger of its own. Last frame's keys come up; queued ones go down.
        internal static void BeginFrame()
        {
            s_touches = s_began.Select(t => new Touch { position = t.position, fingerId = t.fingerId, phase = TouchPhase.Ended }).ToList();
            s_began = s_queuedTouches.Select(p => new Touch { position = p, fingerId = s_fingers++, phase = TouchPhase.Began }).ToList();
            s_touches.AddRange(s_began);
            s_queuedTouches.Clear();
            s_up = s_lastDown;
            s_down = new HashSet<KeyCode>(s_queuedKeys);
            s_lastDown = s_down;
            s_queuedKeys.Clear();
        }

        internal static void EndFrame()
        {
            s_touches = new List<Touch>();
            s_down = new HashSet<KeyCode>();
            s_up = new HashSet<KeyCode>();
        }
    }
}
