// Stand-in for NGUI's UIScrollView, UIDragScrollView and SpringPanel (NGUI, not available here).
// The scroll view lives on a UIPanel's object; scrolling moves that object and shifts the panel's
// clipOffset the other way, so the content stays put in panel space while the view slides over
// it. Drags reach it through UIDragScrollView; it moves along the axes on which the content is
// larger than the view, keeps momentum after release and springs back inside its bounds.
using System;
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
    public delegate void OnDragNotification();

    /// <summary>Which point of the content ResetPosition aligns with the same point of the view.</summary>
    public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;

    /// <summary>Panel-space movement per 1/60 s carried on after a drag.</summary>
    public Vector3 currentMomentum = Vector3.zero;

    /// <summary>When the content fits the view, drags are ignored.</summary>
    public bool disableDragIfFits;

    public OnDragNotification onDragStarted;
    public OnDragNotification onDragFinished;
    public OnDragNotification onMomentumMove;
    public OnDragNotification onStoppedMoving;

    UIPanel mPanel;
    bool mPressed;
    bool mDragStarted;
    bool mMoving;

    public UIPanel panel
    {
        get
        {
            if (mPanel == null) mPanel = GetComponent<UIPanel>();
            return mPanel;
        }
    }

    /// <summary>Bounds of the widgets below the scroll view, in its (the panel's) local space.</summary>
    public virtual Bounds bounds
    {
        get
        {
            bool any = false;
            Vector3 min = Vector3.zero, max = Vector3.zero;
            foreach (UIWidget w in GetComponentsInChildren<UIWidget>())
            {
                if (w.gameObject == gameObject) continue;
                float hw = w.width * 0.5f, hh = w.height * 0.5f;
                for (int corner = 0; corner < 4; corner++)
                {
                    var local = new Vector3((corner & 1) == 0 ? -hw : hw, (corner & 2) == 0 ? -hh : hh, 0f);
                    Vector3 p = transform.InverseTransformPoint(w.transform.TransformPoint(local));
                    if (!any) { min = max = p; any = true; }
                    min = new Vector3(Math.Min(min.x, p.x), Math.Min(min.y, p.y), Math.Min(min.z, p.z));
                    max = new Vector3(Math.Max(max.x, p.x), Math.Max(max.y, p.y), Math.Max(max.z, p.z));
                }
            }
            var b = new Bounds();
            b.SetMinMax(min, max);
            return b;
        }
    }

    /// <summary>True when the content is taller than the view.</summary>
    public virtual bool shouldMoveVertically
    {
        get { return panel != null && bounds.size.y > panel.GetViewSize().y; }
    }

    bool shouldMoveHorizontally
    {
        get { return panel != null && bounds.size.x > panel.GetViewSize().x; }
    }

    /// <summary>
    /// Stops any movement and aligns the content's contentPivot point with the view's (Top: the
    /// content's top edge at the view's top edge, centred across).
    /// </summary>
    public void ResetPosition()
    {
        currentMomentum = Vector3.zero;
        StopSpring();
        mMoving = false;
        if (panel == null) return;
        Bounds b = bounds;
        Vector2 f = PivotFraction(contentPivot);
        Vector2 c = panel.clipCenter, size = panel.GetViewSize();
        float x = (c.x - size.x * 0.5f + f.x * size.x) - (b.min.x + f.x * b.size.x);
        float y = (c.y - size.y * 0.5f + f.y * size.y) - (b.min.y + f.y * b.size.y);
        MoveRelative(new Vector3(x, y, 0f));
    }

    /// <summary>The stand-in draws no scroll bars, so there are none to update.</summary>
    public void UpdateScrollbars()
    {
    }

    internal void Press(bool pressed)
    {
        if (!enabled) return;
        if (pressed)
        {
            mPressed = true;
            mDragStarted = false;
            mMoving = false;
            currentMomentum = Vector3.zero;
            StopSpring();
            return;
        }
        mPressed = false;
        if (mDragStarted)
        {
            mDragStarted = false;
            if (onDragFinished != null) onDragFinished();
        }
        mMoving = true;
    }

    internal void Drag(Vector2 screenDelta)
    {
        if (!enabled || panel == null) return;
        bool moveX = shouldMoveHorizontally, moveY = shouldMoveVertically;
        if (disableDragIfFits && !moveX && !moveY) return;
        if (!mDragStarted)
        {
            mDragStarted = true;
            if (onDragStarted != null) onDragStarted();
        }
        Vector3 d = ToParentSpace(screenDelta);
        var step = new Vector3(moveX ? d.x : 0f, moveY ? d.y : 0f, 0f);
        currentMomentum = (currentMomentum + step) * 0.5f;
        MoveRelative(step);
    }

    internal void MoveRelative(Vector3 relative)
    {
        transform.localPosition = transform.localPosition + relative;
        if (panel != null)
            panel.clipOffset = new Vector2(panel.clipOffset.x - relative.x, panel.clipOffset.y - relative.y);
    }

    void LateUpdate()
    {
        if (mPressed || !mMoving || panel == null) return;
        SpringPanel spring = GetComponent<SpringPanel>();
        if (spring != null && spring.enabled) return;    // it calls back when it arrives

        float frames = Time.deltaTime * 60f;
        if (currentMomentum.sqrMagnitude > 0.0001f)
        {
            MoveRelative(currentMomentum * frames);
            currentMomentum = currentMomentum * (float)Math.Pow(0.9, frames);
            if (onMomentumMove != null) onMomentumMove();
            Vector3 off = Constraint();
            if (off.sqrMagnitude > 0.01f) currentMomentum = Vector3.zero;
            else return;
        }
        currentMomentum = Vector3.zero;
        if (!RestrictWithinBounds()) Stopped();
    }

    // Springs the content back into the view; false if it already is inside.
    bool RestrictWithinBounds()
    {
        Vector3 off = Constraint();
        if (off.sqrMagnitude <= 0.01f) return false;
        SpringPanel spring = SpringPanel.Begin(gameObject, transform.localPosition + off, 13f);
        spring.onFinished = Stopped;
        return true;
    }

    Vector3 Constraint()
    {
        Bounds b = bounds;
        Vector3 off = panel.CalculateConstrainOffset(b.min, b.max);
        if (!shouldMoveHorizontally) off.x = 0f;
        if (!shouldMoveVertically) off.y = 0f;
        return off;
    }

    void Stopped()
    {
        mMoving = false;
        if (onStoppedMoving != null) onStoppedMoving();
    }

    void StopSpring()
    {
        SpringPanel spring = GetComponent<SpringPanel>();
        if (spring != null) spring.enabled = false;
    }

    // Screen pixels to the scroll view's parent space, through the main camera when there is one.
    Vector3 ToParentSpace(Vector2 delta)
    {
        Camera cam = Camera.main;
        if (cam == null) return delta;
        Vector2 pos = UICamera.currentTouch != null ? UICamera.currentTouch.pos : Vector2.zero;
        Vector3 w1 = cam.ScreenToWorldPoint(pos);
        Vector3 w0 = cam.ScreenToWorldPoint(pos - delta);
        Transform parent = transform.parent;
        return parent != null ? parent.InverseTransformPoint(w1) - parent.InverseTransformPoint(w0) : w1 - w0;
    }

    static Vector2 PivotFraction(UIWidget.Pivot pivot)
    {
        int i = (int)pivot;
        return new Vector2((i % 3) * 0.5f, 1f - (i / 3) * 0.5f);
    }
}

/// <summary>Passes the drags on its object to the scroll view (its own, or the nearest above).</summary>
public class UIDragScrollView : MonoBehaviour
{
    public UIScrollView scrollView;

    UIScrollView target
    {
        get { return scrollView != null ? scrollView : gameObject.GetComponentInParent<UIScrollView>(); }
    }

    void OnPress(bool pressed)
    {
        UIScrollView sv = target;
        if (sv != null && enabled) sv.Press(pressed);
    }

    void OnDrag(Vector2 delta)
    {
        UIScrollView sv = target;
        if (sv != null && enabled) sv.Drag(delta);
    }
}

/// <summary>
/// Moves a panel's object to a local position over frames, a fraction 1 - e^(-strength * dt) of
/// the way each frame (a large strength arrives at once), shifting the clip offset with it.
/// </summary>
public class SpringPanel : MonoBehaviour
{
    Vector3 mTarget;
    float mStrength = 10f;
    internal Action onFinished;

    public static SpringPanel Begin(GameObject go, Vector3 pos, float strength)
    {
        SpringPanel sp = go.GetComponent<SpringPanel>();
        if (sp == null) sp = go.AddComponent<SpringPanel>();
        sp.mTarget = pos;
        sp.mStrength = strength;
        sp.onFinished = null;
        sp.enabled = true;
        return sp;
    }

    void Update()
    {
        Vector3 before = transform.localPosition;
        float k = 1f - (float)Math.Exp(-mStrength * Time.deltaTime);
        Vector3 after = before + (mTarget - before) * k;
        bool arrived = (mTarget - after).sqrMagnitude < 0.0001f;
        if (arrived) after = mTarget;

        transform.localPosition = after;
        UIPanel panel = GetComponent<UIPanel>();
        if (panel != null)
            panel.clipOffset = new Vector2(panel.clipOffset.x - (after.x - before.x), panel.clipOffset.y - (after.y - before.y));

        if (arrived)
        {
            enabled = false;
            Action done = onFinished;
            onFinished = null;
            if (done != null) done();
        }
    }
}
