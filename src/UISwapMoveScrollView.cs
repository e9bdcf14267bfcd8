using System;
using UnityEngine;

/// <summary>
/// An endless UISwapScrollView that can be run to a given item, as a prize wheel does: the list
/// turns a number of whole cycles and stops with the item at the clip centre.
/// </summary>
public class UISwapMoveScrollView : UISwapScrollView
{
    /// <summary>
    /// Ease of the run (see UISwapScrollView.Ease): 0 linear, 1 ease in and out, other ease out.
    /// </summary>
    private int mMoveType;

    protected override bool isEndless
    {
        get { return true; }
    }

    /// <summary>
    /// Runs the list over duration seconds until the child swapIndex sits at the clip centre,
    /// after cycle whole turns of all the children. Forward brings the later rows into view.
    /// </summary>
    public void MoveItemToCenter(bool isForward, int swapIndex, int cycle, float duration)
    {
        if (swapIndex < 0 || swapIndex >= mChildren.Count) return;

        float cycleLength = mChildren.Count * mItemSize;
        Vector3 d = mChildren[swapIndex].localPosition - mOrigin;
        float itemPos = d.x * mDir.x + d.y * mDir.y + d.z * mDir.z;
        float center = ClipCenter();

        // Children are recycled a whole cycle at a time, so the item comes to the centre whenever
        // the clip has moved by its distance modulo one cycle.
        float distance = isForward ? itemPos - center : center - itemPos;
        distance = ((distance % cycleLength) + cycleLength) % cycleLength + Math.Max(0, cycle) * cycleLength;
        ScrollTo(isForward ? center + distance : center - distance, duration, mMoveType);
    }

    /// <summary>
    /// Chooses the ease of the next runs.
    /// </summary>
    public void SetMoveType(int typeIndex)
    {
        mMoveType = typeIndex;
    }
}
