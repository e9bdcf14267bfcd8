using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A UISwapScrollView whose rows can be expanded: an expanded row takes its extra space (set by
/// SetItemSpace) after it, and the rows below move down by it.
/// </summary>
public class UIExpandSwapScroll : UISwapScrollView
{
    private HashSet<int> mExpanded = new HashSet<int>();
    private Dictionary<int, int> mSpaces = new Dictionary<int, int>();

    /// <summary>
    /// Sets the number of rows. With reset the expanded rows are folded and the list goes back
    /// to its start; otherwise the items are initialized again where they are.
    /// </summary>
    public void SetMaxIndex(int maxIndex, bool reset)
    {
        this.maxIndex = maxIndex;
        if (reset)
        {
            mExpanded.Clear();
            ResetChildPositions();
        }
        else
        {
            UpdateItems();
        }
    }

    /// <summary>
    /// Expands or folds row index and initializes the items again.
    /// </summary>
    public void ExpandItem(int index, bool isExpand)
    {
        if (isExpand)
        {
            mExpanded.Add(index);
        }
        else
        {
            mExpanded.Remove(index);
        }
        UpdateItems();
    }

    /// <summary>
    /// Sets the extra space row index takes when expanded (0 until set).
    /// </summary>
    public void SetItemSpace(int index, int space)
    {
        mSpaces[index] = space;
        UpdateWindow(false);
    }

    protected override float Offset(int index)
    {
        float offset = index * mItemSize;
        foreach (int row in mExpanded)
        {
            int space;
            if (row < index && mSpaces.TryGetValue(row, out space)) offset += space;
        }
        return offset;
    }

    protected override int IndexAt(float offset)
    {
        // Walks down the rows; a row is nearest while the offset is short of halfway to the next.
        int index = 0;
        while (index + 1 < maxIndex && Offset(index + 1) - mItemSize * 0.5f <= offset) index++;
        return index;
    }
}
