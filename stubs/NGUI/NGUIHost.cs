// Stand-in-only input entry for the NGUI stand-in (not part of NGUI): the host delivers a press,
// drag, drag over or out, click or submit to an object as NGUI's UICamera would. Each call calls the
// message method (OnPress, OnDrag, OnDragOver, OnClick, Submit, ...; private ones too) of every
// MonoBehaviour on the object, which includes its UIEventListener; a touch sets UICamera.currentTouch
// for that time. Objects that are inactive (themselves or a parent) receive nothing.
using System;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine;

public static class NGUIHost
{
    static Vector2 touchPos;
    static GameObject selected;

    /// <summary>
    /// Presses (or releases) at a screen position. A press also selects the object: the
    /// previously selected one gets OnSelect(false), this one OnSelect(true).
    /// </summary>
    public static void Press(GameObject go, bool pressed, Vector2 screenPos)
    {
        touchPos = screenPos;
        Camera cam = Camera.main;
        UICamera.lastWorldPosition = cam != null ? cam.ScreenToWorldPoint(screenPos) : (Vector3)screenPos;
        Begin(Vector2.zero);
        try
        {
            if (pressed && selected != go)
            {
                if (selected != null) Send(selected, "OnSelect", false);
                selected = go;
                Send(go, "OnSelect", true);
            }
            Send(go, "OnPress", pressed);
        }
        finally { UICamera.currentTouch = null; }
    }

    /// <summary>Drags by delta screen pixels from the last touch position.</summary>
    public static void Drag(GameObject go, Vector2 delta)
    {
        touchPos += delta;
        Begin(delta);
        try { Send(go, "OnDrag", delta); }
        finally { UICamera.currentTouch = null; }
    }

    /// <summary>The dragged object comes over (true) or leaves (false) the object: its OnDragOver or OnDragOut.</summary>
    public static void DragOver(GameObject go, bool over, GameObject dragged)
    {
        Begin(Vector2.zero);
        try { Send(go, over ? "OnDragOver" : "OnDragOut", dragged); }
        finally { UICamera.currentTouch = null; }
    }

    /// <summary>The Enter key on a selected input field: its UIInput submits.</summary>
    public static void Submit(GameObject go)
    {
        Send(go, "Submit");
    }

    /// <summary>Clicks at the last touch position: UICamera.onClick, then the object's OnClick.</summary>
    public static void Click(GameObject go)
    {
        Begin(Vector2.zero);
        try
        {
            if (UICamera.onClick != null) UICamera.onClick(go);
            Send(go, "OnClick");
        }
        finally { UICamera.currentTouch = null; }
    }

    static void Begin(Vector2 delta)
    {
        UICamera.currentTouch = new UICamera.MouseOrTouch { pos = touchPos, delta = delta };
    }

    static void Send(GameObject go, string message, params object[] args)
    {
        if (go == null) return;
        for (Transform t = go.transform; t != null; t = t.parent)
            if (!t.gameObject.activeSelf) return;
        foreach (MonoBehaviour comp in go.GetComponents<MonoBehaviour>())
        {
            if (comp == null) continue;
            MethodInfo method = Find(comp.GetType(), message, args);
            if (method == null) continue;
            try { method.Invoke(comp, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
        }
    }

    // Message methods may be private and declared on a base class.
    static MethodInfo Find(Type type, string name, object[] args)
    {
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (; type != null && type != typeof(MonoBehaviour); type = type.BaseType)
        {
            foreach (MethodInfo m in type.GetMethods(flags))
            {
                if (m.Name != name) continue;
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length != args.Length) continue;
                bool fits = true;
                for (int i = 0; i < ps.Length && fits; i++)
                    fits = args[i] == null ? !ps[i].ParameterType.IsValueType : ps[i].ParameterType.IsInstanceOfType(args[i]);
                if (fits) return m;
            }
        }
        return null;
    }
}
