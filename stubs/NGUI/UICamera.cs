// Stand-in for NGUI's UICamera (NGUI, not available here): the touch being handled and the global
// click notification. Nothing is raycast here: the host delivers input through NGUIHost, which
// fills these statics while an event runs.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    public delegate void VoidDelegate(GameObject go);

    /// <summary>The touch (or mouse) an event is being delivered for.</summary>
    public class MouseOrTouch
    {
        public Vector2 pos;      // screen position now
        public Vector2 delta;    // movement since the last event
    }

    /// <summary>Set only while an event is delivered, null otherwise.</summary>
    public static MouseOrTouch currentTouch;

    /// <summary>World position of the last press.</summary>
    public static Vector3 lastWorldPosition;

    /// <summary>Called for every click, before the clicked object's own handlers.</summary>
    public static VoidDelegate onClick;
}
