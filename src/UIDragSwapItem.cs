using System.Collections.Generic;
using LuaInterface;
using UnityEngine;

/// <summary>
/// Lets the item children be reordered by dragging: a dragged item follows the touch and, let go
/// nearer another item's place than its own, the two swap places and callback gets both; else it
/// goes back.
/// </summary>
public class UIDragSwapItem : MonoBehaviour
{
    /// <summary>
    /// Called with the dragged item and the item it swapped with.
    /// </summary>
    public LuaFunction callback;

    private bool mIsEnable = true;
    private HashSet<Transform> mHooked = new HashSet<Transform>();
    private Transform mDragging;
    private Vector3 mDragSlot;

    void Start()
    {
        HookChildren();
    }

    void Update()
    {
        // Items added later are hooked as they come.
        if (mHooked.Count != transform.childCount) HookChildren();
    }

    /// <summary>
    /// Allows or stops dragging; an item being dragged goes back to its place.
    /// </summary>
    public void SetEnable(bool isEnable)
    {
        mIsEnable = isEnable;
        if (!isEnable && mDragging != null)
        {
            mDragging.localPosition = mDragSlot;
            mDragging = null;
        }
    }

    /// <summary>
    /// Swaps the places of two items.
    /// </summary>
    public void SwapObject(GameObject go1, GameObject go2)
    {
        Vector3 pos = go1.transform.localPosition;
        go1.transform.localPosition = go2.transform.localPosition;
        go2.transform.localPosition = pos;
    }

    private void HookChildren()
    {
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (!mHooked.Add(child)) continue;

            UIEventListener listener = UIEventListener.Get(child.gameObject);
            listener.onPress += OnItemPress;
            listener.onDrag += OnItemDrag;
        }
    }

    private void OnItemPress(GameObject go, bool isPressed)
    {
        if (isPressed)
        {
            if (!mIsEnable || mDragging != null) return;
            mDragging = go.transform;
            mDragSlot = mDragging.localPosition;
            return;
        }
        if (mDragging != go.transform) return;

        Transform dragged = mDragging;
        mDragging = null;

        // The target is the item whose place is nearest, if nearer than the dragged item's own.
        Vector3 dropPos = dragged.localPosition;
        Transform target = null;
        float nearest = (dropPos - mDragSlot).sqrMagnitude;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform child = transform.GetChild(i);
            if (child == dragged) continue;
            float distance = (dropPos - child.localPosition).sqrMagnitude;
            if (distance < nearest)
            {
                nearest = distance;
                target = child;
            }
        }

        if (target == null)
        {
            dragged.localPosition = mDragSlot;
            return;
        }
        dragged.localPosition = target.localPosition;
        target.localPosition = mDragSlot;
        if (callback != null) callback.Call(go, target.gameObject);
    }

    private void OnItemDrag(GameObject go, Vector2 delta)
    {
        if (mDragging != go.transform) return;

        mDragging.localPosition = mDragging.localPosition + new Vector3(delta.x, delta.y, 0f);
    }
}
