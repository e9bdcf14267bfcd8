// Stand-in for NGUI's UIProgressBar and UISlider (NGUI, not available here): a value 0..1 (snapped
// to numberOfSteps when set) that runs onChange whenever it changes. A slider also follows drags
// along its longer side and calls onDragFinished when the press on it is released.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
    public delegate void OnDragFinished();

    /// <summary>More than 1 snaps the value to that many evenly spaced steps.</summary>
    public int numberOfSteps;

    public List<EventDelegate> onChange = new List<EventDelegate>();

    public OnDragFinished onDragFinished;

    float mValue = 1f;

    public float value
    {
        get { return Snap(mValue); }
        set
        {
            float v = Snap(Math.Max(0f, Math.Min(1f, value)));
            if (v == Snap(mValue)) return;
            mValue = v;
            EventDelegate.Execute(onChange);
        }
    }

    float Snap(float v)
    {
        if (numberOfSteps <= 1) return v;
        int steps = numberOfSteps - 1;
        return (float)Math.Round(v * steps) / steps;
    }
}

public class UISlider : UIProgressBar
{
    // One drag pixel is one widget unit: a 200-unit wide slider goes from 0 to 1 in 200 pixels
    // right (or up, when it is taller than wide).
    void OnDrag(Vector2 delta)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget == null) return;
        bool vertical = widget.height > widget.width;
        float length = vertical ? widget.height : widget.width;
        if (length > 0f) value += (vertical ? delta.y : delta.x) / length;
    }

    void OnPress(bool pressed)
    {
        if (!pressed && onDragFinished != null) onDragFinished();
    }
}
