using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A mask over the texture in a grid of cells, each shown or hidden, as a scratch card reveals its
/// picture cell by cell. Only the mask's cells are set up; the texture is not redrawn here.
/// </summary>
public class UITextureMask : MonoBehaviour
{
    /// <summary>
    /// The cells shown, as row and column.
    /// </summary>
    private HashSet<KeyValuePair<int, int>> mShownCells = new HashSet<KeyValuePair<int, int>>();

    /// <summary>
    /// Shows or hides the cell at row and column.
    /// </summary>
    public void UpdateMaskTexture(int row, int column, bool isShow)
    {
        KeyValuePair<int, int> cell = new KeyValuePair<int, int>(row, column);
        if (isShow)
        {
            mShownCells.Add(cell);
        }
        else
        {
            mShownCells.Remove(cell);
        }
    }

    /// <summary>
    /// Hides every cell again.
    /// </summary>
    public void Reset()
    {
        mShownCells.Clear();
    }
}
