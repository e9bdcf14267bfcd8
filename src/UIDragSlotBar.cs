using System;
using UnityEngine;

/// <summary>
/// A slot machine's lever: dragged down it follows the touch, up to its full pull; let go it
/// springs back, and the callback is called if it was pulled all the way.
/// </summary>
public class UIDragSlotBar : MonoBehaviour
{
    /// <summary>
    /// Distance of a full pull.
    /// </summary>
    private const float PULL_DISTANCE = 50f;
    private Action mCallback;
    private Vector3 mStartPos;
    private float mPulled;
    private bool mIsPressed;

    /// <summary>
    /// Makes go the lever, calling callback on each full pull.
    /// </summary>
    public static UIDragSlotBar Create(GameObject go, Action callback)
    {
        UIDragSlotBar bar = go.GetComponent<UIDragSlotBar>();
        if (bar == null) bar = go.AddComponent<UIDragSlotBar>();
        bar.mCallback = callback;
        return bar;
    }

    void OnPress(bool isPressed)
    {
        if (isPressed)
        {
            mIsPressed = true;
            mStartPos = transform.localPosition;
            mPulled = 0f;
            return;
        }
        if (!mIsPressed) return;

        mIsPressed = false;
        transform.localPosition = mStartPos;
        if (mPulled >= PULL_DISTANCE && mCallback != null) mCallback();
    }

    void OnDrag(Vector2 delta)
    {
        if (!mIsPressed) return;

        mPulled = Math.Max(0f, Math.Min(PULL_DISTANCE, mPulled - delta.y));
        transform.localPosition = mStartPos - new Vector3(0f, mPulled, 0f);
    }
}
