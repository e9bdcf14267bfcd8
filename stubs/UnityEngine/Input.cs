// Stand-in for UnityEngine's Input and Touch (Unity engine, not available here): the keys the host presses
// through EngineHost.PressKey count during the next frame only; the mouse stays at the bottom left and
// there is no touch screen. The location service is off unless the host turns it on.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Input
    {
        internal static readonly List<KeyCode> pendingKeys = new List<KeyCode>();
        static readonly List<KeyCode> s_keysDown = new List<KeyCode>();
        static LocationService s_location = new LocationService();

        public static bool anyKeyDown { get { return s_keysDown.Count > 0; } }

        public static bool GetKeyDown(KeyCode key) { return s_keysDown.Contains(key); }

        public static Vector3 mousePosition { get { return Vector3.zero; } }

        public static int touchCount { get { return 0; } }

        public static Touch GetTouch(int index) { throw new ArgumentOutOfRangeException("index"); }

        public static LocationService location { get { return s_location; } }

        // The keys pressed since the last frame become this frame's.
        internal static void BeginFrame()
        {
            s_keysDown.Clear();
            s_keysDown.AddRange(pendingKeys);
            pendingKeys.Clear();
        }

        internal static void Reset()
        {
            pendingKeys.Clear();
            s_keysDown.Clear();
            s_location = new LocationService();
        }
    }

    // No touch is ever made (touchCount is 0); the type is there for the project's reads.
    public struct Touch
    {
        public Vector2 deltaPosition { get { return Vector2.zero; } }

        public TouchPhase phase { get { return default(TouchPhase); } }
    }
}
