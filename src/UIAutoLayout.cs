using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Stacks its adaption widgets downwards, each right under the one before by that one's height,
/// so widgets whose size changes (labels with new text) keep their layout. The first stays put.
/// </summary>
public class UIAutoLayout : MonoBehaviour
{
    /// <summary>
    /// The widgets laid out, from the top; hidden ones are skipped.
    /// </summary>
    public List<UIWidget> adaptionWidgets = new List<UIWidget>();

    /// <summary>
    /// Lays the widgets out again from their present sizes.
    /// </summary>
    public void DoAdaption()
    {
        bool isFirst = true;
        Vector3 next = Vector3.zero;
        foreach (UIWidget widget in adaptionWidgets)
        {
            if (!IsShown(widget)) continue;

            Transform t = widget.transform;
            if (isFirst)
            {
                next = t.localPosition;
                isFirst = false;
            }
            else
            {
                t.localPosition = next;
            }
            next.y -= widget.height;
        }
    }

    /// <summary>
    /// Local position of the last shown widget (zero when none is).
    /// </summary>
    public Vector2 GetLastItemPos()
    {
        for (int i = adaptionWidgets.Count - 1; i >= 0; i--)
        {
            if (!IsShown(adaptionWidgets[i])) continue;

            Vector3 pos = adaptionWidgets[i].transform.localPosition;
            return new Vector2(pos.x, pos.y);
        }
        return Vector2.zero;
    }

    private static bool IsShown(UIWidget widget)
    {
        return widget != null && widget.gameObject.activeSelf;
    }
}
