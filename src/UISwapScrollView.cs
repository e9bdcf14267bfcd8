using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A recycling list: a few item children stand for maxIndex data rows. As the content moves under
/// its panel's clip, the children that leave the view are moved to the rows coming into view and
/// onInitializeItem is called with the item, its wrap index (which child) and its real index
/// (which row). Rows follow each other with the spacing of the first two children as laid out.
/// </summary>
public class UISwapScrollView : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    /// <summary>
    /// Called when a child is given a row. Nothing is recycled before it is set.
    /// </summary>
    public OnInitializeItem onInitializeItem;

    /// <summary>
    /// Number of data rows; children beyond the last row are hidden.
    /// </summary>
    public int maxIndex;

    /// <summary>
    /// Marks a child that holds no row yet.
    /// </summary>
    private const int NO_ROW = int.MinValue;

    protected List<Transform> mChildren = new List<Transform>();
    private List<int> mRows = new List<int>();
    /// <summary>
    /// Local position of row 0, the unit step from a row to the next and the row size.
    /// </summary>
    protected Vector3 mOrigin;
    protected Vector3 mDir;
    protected float mItemSize;
    /// <summary>
    /// Where the clip centre was at Awake, as a distance along mDir from row 0, and the clip's
    /// length along mDir.
    /// </summary>
    protected float mStartClip;
    private float mClipLength;
    private UIPanel mPanel;
    private Vector3 mStartLocalPos;
    private int mLastMaxIndex;

    private bool mTweening;
    private float mTweenFrom;
    private float mTweenTo;
    private float mTweenTime;
    private float mTweenDuration;
    private int mTweenEase;

    void Awake()
    {
        ResetAwake();
    }

    /// <summary>
    /// An endless list ignores maxIndex: its rows go on in both directions.
    /// </summary>
    protected virtual bool isEndless
    {
        get { return false; }
    }

    /// <summary>
    /// Collects the children again and measures the rows and the clip from their present layout,
    /// as Awake does; every child is given its row on the next refresh.
    /// </summary>
    public void ResetAwake()
    {
        mChildren.Clear();
        mRows.Clear();
        for (int i = 0; i < transform.childCount; i++)
        {
            mChildren.Add(transform.GetChild(i));
            mRows.Add(NO_ROW);
        }

        // The step between the first two children gives the direction and size of a row; a single
        // child stacks downwards by its widget height.
        Vector3 step = new Vector3(0f, -100f, 0f);
        if (mChildren.Count > 1)
        {
            step = mChildren[1].localPosition - mChildren[0].localPosition;
        }
        else if (mChildren.Count == 1)
        {
            UIWidget widget = mChildren[0].GetComponent<UIWidget>();
            if (widget != null && widget.height > 0) step = new Vector3(0f, -widget.height, 0f);
        }
        if (step.magnitude <= 0f) step = new Vector3(0f, -100f, 0f);
        mItemSize = step.magnitude;
        mDir = step / mItemSize;
        mOrigin = mChildren.Count > 0 ? mChildren[0].localPosition : Vector3.zero;

        mPanel = transform.parent != null ? transform.parent.gameObject.GetComponentInParent<UIPanel>() : null;
        mStartLocalPos = transform.localPosition;
        mClipLength = mChildren.Count * mItemSize;
        if (mPanel != null)
        {
            Vector4 region = mPanel.baseClipRegion;
            float length = Math.Abs(mDir.x) * region.z + Math.Abs(mDir.y) * region.w;
            if (length > 0f) mClipLength = length;
        }
        mStartClip = ClipCenter();
        mLastMaxIndex = maxIndex;
    }

    protected virtual void Update()
    {
        if (!mTweening) return;

        mTweenTime += Time.deltaTime;
        float t = mTweenDuration > 0f ? Math.Min(1f, mTweenTime / mTweenDuration) : 1f;
        MoveClip(mTweenFrom + (mTweenTo - mTweenFrom) * Ease(mTweenEase, t) - ClipCenter());
        if (t >= 1f) mTweening = false;
    }

    void LateUpdate()
    {
        // A new maxIndex written from outside gives every child its row again.
        bool force = maxIndex != mLastMaxIndex;
        mLastMaxIndex = maxIndex;
        UpdateWindow(force);
    }

    /// <summary>
    /// Puts the list back at its start, as laid out at Awake, and initializes every item.
    /// </summary>
    public void ResetChildPositions()
    {
        ScrollTo(mStartClip, 0f, 0);
        UpdateWindow(true);
    }

    /// <summary>
    /// Scrolls so the last row ends at the clip's end (a list shorter than the clip stays at its
    /// start) and initializes every item.
    /// </summary>
    public void ResetPositionsToBottom()
    {
        ScrollTo(BottomClip(), 0f, 0);
        UpdateWindow(true);
    }

    /// <summary>
    /// Scrolls so row startIndex sits where row 0 sat at the start, no further than the bottom.
    /// </summary>
    public void ResetPositionsToIndex(int startIndex)
    {
        float clip = mStartClip + Offset(startIndex);
        if (!isEndless) clip = Math.Min(clip, BottomClip());
        ScrollTo(clip, 0f, 0);
        UpdateWindow(true);
    }

    /// <summary>
    /// Removes the row the item shows: the rows after it move up one and every item is
    /// initialized again; the view is kept within the shorter list.
    /// </summary>
    public void DelteItem(Transform item)
    {
        int wrapIndex = mChildren.IndexOf(item);
        if (wrapIndex < 0) return;

        if (!isEndless && maxIndex > 0)
        {
            maxIndex--;
            mLastMaxIndex = maxIndex;
            if (ClipCenter() > BottomClip()) ScrollTo(BottomClip(), 0f, 0);
        }
        UpdateWindow(true);
    }

    /// <summary>
    /// Initializes every item again with the row it shows, without moving the list.
    /// </summary>
    public void UpdateItems()
    {
        UpdateWindow(true);
    }

    /// <summary>
    /// Adds a child to the recycled items; it is given a row at once.
    /// </summary>
    public void AddChild(Transform child)
    {
        child.SetParent(transform, false);
        mChildren.Add(child);
        mRows.Add(NO_ROW);
        UpdateWindow(false);
    }

    /// <summary>
    /// Tells on which side of the clip's end the list ends: -1 beyond it (more rows to scroll to,
    /// below for a downward list), 1 before it, 0 when they meet.
    /// </summary>
    public int ListBottomDirectionOfClipBottom()
    {
        float diff = mStartClip + End() - mClipLength - ClipCenter();
        if (diff > 1f) return -1;
        if (diff < -1f) return 1;
        return 0;
    }

    /// <summary>
    /// Distance of row index from row 0 along the list.
    /// </summary>
    protected virtual float Offset(int index)
    {
        return index * mItemSize;
    }

    /// <summary>
    /// The row whose position is nearest to the given distance from row 0.
    /// </summary>
    protected virtual int IndexAt(float offset)
    {
        return (int)Math.Round(offset / mItemSize);
    }

    /// <summary>
    /// Length of the list, from row 0 to the end of the last row.
    /// </summary>
    protected float End()
    {
        return Offset(maxIndex);
    }

    /// <summary>
    /// The clip centre that shows the last row at the clip's end.
    /// </summary>
    protected float BottomClip()
    {
        return mStartClip + Math.Max(0f, End() - mClipLength);
    }

    /// <summary>
    /// The clip centre as a distance along the list from row 0. Without a panel the clip is the
    /// span the children covered at Awake, fixed in the parent.
    /// </summary>
    protected float ClipCenter()
    {
        Vector3 center;
        if (mPanel != null)
        {
            Vector4 region = mPanel.baseClipRegion;
            Vector2 offset = mPanel.clipOffset;
            Vector3 inPanel = new Vector3(region.x + offset.x, region.y + offset.y, 0f);
            center = transform.InverseTransformPoint(mPanel.transform.TransformPoint(inPanel));
        }
        else
        {
            center = mOrigin + mDir * ((mChildren.Count - 1) * 0.5f * mItemSize) + mStartLocalPos - transform.localPosition;
        }
        Vector3 d = center - mOrigin;
        return d.x * mDir.x + d.y * mDir.y + d.z * mDir.z;
    }

    /// <summary>
    /// Moves the content so the clip centre moves by distance along the list.
    /// </summary>
    private void MoveClip(float distance)
    {
        transform.localPosition = transform.localPosition - mDir * distance;
    }

    /// <summary>
    /// Moves the clip centre to clip, at once when duration is 0 or else over duration seconds
    /// with the given ease (see Ease).
    /// </summary>
    protected void ScrollTo(float clip, float duration, int ease)
    {
        mTweening = false;
        if (duration <= 0f)
        {
            MoveClip(clip - ClipCenter());
            return;
        }
        mTweenFrom = ClipCenter();
        mTweenTo = clip;
        mTweenTime = 0f;
        mTweenDuration = duration;
        mTweenEase = ease;
        mTweening = true;
    }

    /// <summary>
    /// Eases t in 0..1: 0 linear, 1 ease in and out, any other ease out.
    /// </summary>
    protected static float Ease(int ease, float t)
    {
        if (ease == 0) return t;
        if (ease == 1) return t * t * (3f - 2f * t);
        return 1f - (1f - t) * (1f - t);
    }

    /// <summary>
    /// Gives the children the rows around the clip centre: child i holds the row of the window that
    /// equals i modulo the number of children, so a child leaving one end of the window takes the
    /// row coming in at the other. A child given a new row is initialized; with force every child
    /// is. Nothing happens before onInitializeItem is set.
    /// </summary>
    protected void UpdateWindow(bool force)
    {
        int count = mChildren.Count;
        if (count == 0 || onInitializeItem == null) return;

        int first = IndexAt(ClipCenter() - (count - 1) * 0.5f * mItemSize);
        if (!isEndless) first = Math.Max(0, Math.Min(first, maxIndex - count));

        for (int i = 0; i < count; i++)
        {
            Transform child = mChildren[i];
            int realIndex = first + ((i - first) % count + count) % count;
            // Rows may have moved (expanded rows), so kept items are placed again too.
            child.localPosition = mOrigin + mDir * Offset(realIndex);
            if (!force && mRows[i] == realIndex) continue;

            mRows[i] = realIndex;
            bool show = isEndless || realIndex < maxIndex;
            if (child.gameObject.activeSelf != show) child.gameObject.SetActive(show);
            if (show) onInitializeItem(child.gameObject, i, realIndex);
        }
    }
}
