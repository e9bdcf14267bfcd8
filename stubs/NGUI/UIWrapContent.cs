// Stand-in for NGUI's UIWrapContent and UIGrid (NGUI, not available here).
// UIWrapContent recycles a few child items under a scroll view: an item that leaves the view on
// one side moves to the other end and onInitializeItem fills it for its new data index. The item
// spacing and direction are read from where the first two children start.
// UIGrid lays its active children out in rows of maxPerLine cells of cellWidth x cellHeight.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIWrapContent : MonoBehaviour
{
    public delegate void OnInitializeItem(GameObject go, int wrapIndex, int realIndex);

    /// <summary>Range of data indices items may take; equal values mean no limit.</summary>
    public int minIndex;
    public int maxIndex;

    public OnInitializeItem onInitializeItem;

    readonly List<Transform> mChildren = new List<Transform>();
    bool mMeasured;
    bool mVertical = true;
    float mItemSize = 100f;

    void Start()
    {
        SortAlphabetically();
    }

    /// <summary>Orders the items by name, lines them up from the start and fills each one.</summary>
    public void SortAlphabetically()
    {
        Measure();
        mChildren.Clear();
        for (int i = 0; i < transform.childCount; i++) mChildren.Add(transform.GetChild(i));
        mChildren.Sort((a, b) => string.CompareOrdinal(a.name, b.name));
        for (int i = 0; i < mChildren.Count; i++)
        {
            Transform t = mChildren[i];
            Vector3 p = t.localPosition;
            t.localPosition = mVertical ? new Vector3(p.x, -i * mItemSize, p.z) : new Vector3(i * mItemSize, p.y, p.z);
            UpdateItem(t, i);
        }
        WrapContent();
    }

    void LateUpdate()
    {
        WrapContent();
    }

    void Measure()
    {
        if (mMeasured || transform.childCount < 2) return;
        mMeasured = true;
        Vector3 d = transform.GetChild(1).localPosition - transform.GetChild(0).localPosition;
        mVertical = Math.Abs(d.y) >= Math.Abs(d.x);
        float size = Math.Max(Math.Abs(d.x), Math.Abs(d.y));
        if (size > 0f) mItemSize = size;
    }

    void WrapContent()
    {
        UIPanel panel = gameObject.GetComponentInParent<UIPanel>();
        if (panel == null || mChildren.Count == 0) return;
        Vector2 center = panel.clipCenter;
        float extent = mItemSize * mChildren.Count * 0.5f;

        for (int i = 0; i < mChildren.Count; i++)
        {
            Transform t = mChildren[i];
            if (t == null) continue;
            Vector3 p = panel.transform.InverseTransformPoint(t.position);
            float dist = mVertical ? p.y - center.y : p.x - center.x;
            float shift = 0f;
            while (dist + shift < -extent) shift += extent * 2f;
            while (dist + shift > extent) shift -= extent * 2f;
            if (shift == 0f) continue;

            Vector3 lp = t.localPosition;
            if (mVertical) lp.y += shift; else lp.x += shift;
            int real = RealIndex(lp);
            if (minIndex != maxIndex && (real < minIndex || real > maxIndex)) continue;
            t.localPosition = lp;
            UpdateItem(t, i);
        }
    }

    int RealIndex(Vector3 localPos)
    {
        return mVertical ? (int)Math.Round(-localPos.y / mItemSize) : (int)Math.Round(localPos.x / mItemSize);
    }

    void UpdateItem(Transform item, int wrapIndex)
    {
        if (onInitializeItem != null) onInitializeItem(item.gameObject, wrapIndex, RealIndex(item.localPosition));
    }
}

public class UIGrid : MonoBehaviour
{
    public float cellWidth = 200f;
    public float cellHeight = 200f;

    /// <summary>Cells per row; 0 puts every child in one row.</summary>
    public int maxPerLine;

    void Start()
    {
        Reposition();
    }

    /// <summary>Places the active children, in order, left to right and then downward.</summary>
    public void Reposition()
    {
        int n = 0;
        for (int i = 0; i < transform.childCount; i++)
        {
            Transform t = transform.GetChild(i);
            if (!t.gameObject.activeSelf) continue;
            int col = maxPerLine > 0 ? n % maxPerLine : n;
            int row = maxPerLine > 0 ? n / maxPerLine : 0;
            t.localPosition = new Vector3(col * cellWidth, -row * cellHeight, t.localPosition.z);
            n++;
        }
    }
}
