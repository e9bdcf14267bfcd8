using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// An endless reel: the item children stand in rows rowSpacing apart and, while playing, roll
/// down (up for a negative speed) at runSpeed units a second. A child that leaves the last row is
/// put back at the top (the bottom when rolling up), given the next real index and reported to
/// onUpdateItem, as is every child when the reel stops or is reset.
/// </summary>
public class UIEndlessSwapScroll : MonoBehaviour
{
    public delegate void OnUpdateItem(GameObject item, int wrapIndex, int state, int realIndex);

    /// <summary>
    /// The state reported to onUpdateItem: items put back at their rows, an item recycled while
    /// rolling, items at rest after Stop.
    /// </summary>
    private const int STATE_RESET = 0;
    private const int STATE_ROLL = 1;
    private const int STATE_STOP = 2;

    public OnUpdateItem onUpdateItem;

    /// <summary>
    /// Units a second the reel rolls down; negative rolls up.
    /// </summary>
    public int runSpeed;

    /// <summary>
    /// Distance between rows; 0 takes the distance between the first two children.
    /// </summary>
    public float rowSpacing;

    protected List<Transform> mChildren = new List<Transform>();
    protected int childCount;

    /// <summary>
    /// Each row's position, from the children as laid out at Awake, with row 0 at the top.
    /// </summary>
    private Vector3[] mRowPos;
    private int[] mRealIndexes;
    private int mNextRealIndex;
    private bool mIsPlaying;
    private bool mRefreshOnly;

    /// <summary>
    /// Takes the children, in order from the top row, and their positions as the rows.
    /// </summary>
    public virtual void Awake()
    {
        mChildren.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            mChildren.Add(transform.GetChild(i));
        }
        childCount = mChildren.Count;

        mRowPos = new Vector3[childCount];
        mRealIndexes = new int[childCount];
        for (int i = 0; i < childCount; i++)
        {
            mRowPos[i] = mChildren[i].localPosition;
            mRealIndexes[i] = i;
        }
        mNextRealIndex = childCount;

        if (rowSpacing <= 0 && childCount > 1)
        {
            rowSpacing = Math.Abs(mRowPos[0].y - mRowPos[1].y);
        }
    }

    void Update()
    {
        if (mIsPlaying) Move();
    }

    /// <summary>
    /// Rolls the children one frame on, recycling those that leave the reel. Subclasses override it
    /// to follow the children's positions; it is also called, without rolling, after a reset.
    /// </summary>
    public virtual void Move()
    {
        if (!mIsPlaying || mRefreshOnly || childCount == 0 || rowSpacing <= 0) return;

        // The reel spans childCount rows from the top row down; a child leaving one end comes
        // back at the other, a whole span away.
        float span = rowSpacing * childCount;
        float top = mRowPos[0].y;
        float step = runSpeed * Time.deltaTime;
        for (int i = 0; i < childCount; i++)
        {
            Vector3 pos = mChildren[i].localPosition;
            pos.y -= step;
            bool recycled = false;
            while (pos.y <= top - span)
            {
                pos.y += span;
                recycled = true;
            }
            while (pos.y > top)
            {
                pos.y -= span;
                recycled = true;
            }
            mChildren[i].localPosition = pos;

            if (recycled)
            {
                mRealIndexes[i] = mNextRealIndex++;
                Report(i, STATE_ROLL);
            }
        }
    }

    /// <summary>
    /// Starts rolling at speed units a second.
    /// </summary>
    public void Play(int speed)
    {
        runSpeed = speed;
        mIsPlaying = true;
    }

    /// <summary>
    /// Stops rolling with every child settled on its nearest row and reports them all.
    /// </summary>
    public void Stop()
    {
        mIsPlaying = false;
        if (childCount == 0 || rowSpacing <= 0) return;

        float top = mRowPos[0].y;
        for (int i = 0; i < childCount; i++)
        {
            Vector3 pos = mChildren[i].localPosition;
            int row = (int)Math.Round((top - pos.y) / rowSpacing);
            if (row >= childCount) row -= childCount;
            pos.y = top - row * rowSpacing;
            mChildren[i].localPosition = pos;
        }
        Refresh();
        for (int i = 0; i < childCount; i++)
        {
            Report(i, STATE_STOP);
        }
    }

    /// <summary>
    /// Puts every child back at its own row with its first real index and reports them all.
    /// </summary>
    public void ResetChildPositions()
    {
        for (int i = 0; i < childCount; i++)
        {
            mChildren[i].localPosition = mRowPos[i];
            mRealIndexes[i] = i;
        }
        mNextRealIndex = childCount;
        Refresh();
        for (int i = 0; i < childCount; i++)
        {
            Report(i, STATE_RESET);
        }
    }

    /// <summary>
    /// Puts the child wrapIndexes[k] at row k, with real index k, and reports those children.
    /// </summary>
    public void ResetItemsPos(int[] wrapIndexes)
    {
        int count = Math.Min(wrapIndexes.Length, childCount);
        for (int k = 0; k < count; k++)
        {
            int i = wrapIndexes[k];
            if (i < 0 || i >= childCount) continue;
            mChildren[i].localPosition = mRowPos[k];
            mRealIndexes[i] = k;
        }
        Refresh();
        for (int k = 0; k < count; k++)
        {
            int i = wrapIndexes[k];
            if (i >= 0 && i < childCount) Report(i, STATE_RESET);
        }
    }

    /// <summary>
    /// Runs Move without rolling, so subclasses follow the new positions.
    /// </summary>
    private void Refresh()
    {
        mRefreshOnly = true;
        Move();
        mRefreshOnly = false;
    }

    private void Report(int wrapIndex, int state)
    {
        if (onUpdateItem != null)
        {
            onUpdateItem(mChildren[wrapIndex].gameObject, wrapIndex, state, mRealIndexes[wrapIndex]);
        }
    }
}
