using System;
using UnityEngine;

/// <summary>
/// Lets a card be dragged by its object: while go is dragged, dragGo follows the touch, and when
/// it is let go the callback gets go and how far dragGo was moved.
/// </summary>
public class UIDragPoker : MonoBehaviour
{
    private GameObject mDragGo;
    private Action<GameObject, Vector2> mCallback;
    private Vector3 mStartPos;
    private Vector2 mOffset;

    /// <summary>
    /// Makes go draggable, moving dragGo; an earlier drag on go is replaced.
    /// </summary>
    public static UIDragPoker Create(GameObject go, GameObject dragGo, Action<GameObject, Vector2> callback)
    {
        UIDragPoker poker = go.GetComponent<UIDragPoker>();
        if (poker == null) poker = go.AddComponent<UIDragPoker>();
        poker.mDragGo = dragGo;
        poker.mCallback = callback;
        return poker;
    }

    /// <summary>
    /// Ends the drag on this object, and destroys dragGo too when destroy is set.
    /// </summary>
    public void Destroy(bool destroy)
    {
        if (destroy && mDragGo != null) UnityEngine.Object.Destroy(mDragGo);
        mDragGo = null;
        mCallback = null;
        UnityEngine.Object.Destroy(this);
    }

    void OnPress(bool isPressed)
    {
        if (mDragGo == null) return;

        if (isPressed)
        {
            mStartPos = mDragGo.transform.localPosition;
            mOffset = Vector2.zero;
        }
        else if (mCallback != null)
        {
            mCallback(gameObject, mOffset);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (mDragGo == null) return;

        mOffset = new Vector2(mOffset.x + delta.x, mOffset.y + delta.y);
        mDragGo.transform.localPosition = mStartPos + new Vector3(mOffset.x, mOffset.y, 0f);
    }
}
