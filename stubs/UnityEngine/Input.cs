// Stand-in for UnityEngine's Input and Touch (Unity engine, not available here): the input state the host
// sets through EngineHost (PressKey, SetMousePosition, AddTouch). A pressed key and an added touch count
// during the next frame only; the mouse stays where it was put. The location service is off unless the
// host turns it on.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Input
    {
        internal static readonly List<KeyCode> pendingKeys = new List<KeyCode>();
        internal static readonly List<Touch> pendingTouches = new List<Touch>();
        static readonly List<KeyCode> s_keysDown = new List<KeyCode>();
        static readonly List<Touch> s_touches = new List<Touch>();
        internal static Vector3 mouse;
        static LocationService s_location = new LocationService();

        public static bool anyKeyDown { get { return s_keysDown.Count > 0; } }

        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }

        public static Vector3 mousePosition { get { return mouse; } }

        public static int touchCount { get { return s_touches.Count; } }

        public static Touch GetTouch(int index) { return s_touches[index]; }

        public static LocationService location { get { return s_location; } }

        // The keys and touches given since the last frame become this frame's.
        internal static void BeginFrame()
        {
            s_keysDown.Clear();
            s_keysDown.AddRange(pendingKeys);
            pendingKeys.Clear();
            s_touches.Clear();
            s_touches.AddRange(pendingTouches);
            pendingTouches.Clear();
        }

        internal static void Reset()
        {
            pendingKeys.Clear();
            pendingTouches.Clear();
            s_keysDown.Clear();
            s_touches.Clear();
            mouse = Vector3.zero;
            s_location = new LocationService();
        }
    }

    public struct Touch
    {
        readonly Vector2 _deltaPosition;
        readonly TouchPhase _phase;

        internal Touch(Vector2 deltaPosition, TouchPhase phase)
        {
            _deltaPosition = deltaPosition;
            _phase = phase;
        }

        public Vector2 deltaPosition { get { return _deltaPosition; } }

        public TouchPhase phase { get { return _phase; } }
    }
}
