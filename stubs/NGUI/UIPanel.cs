// Stand-in for NGUI's UIPanel (NGUI, not available here): a panel's alpha, depth and clip region.
// The clip region is baseClipRegion (x, y = centre, z, w = size, in the panel's local space)
// moved by clipOffset; without a size it is the screen.
using System;
using UnityEngine;

public class UIPanel : UIRect
{
    float mAlpha = 1f;

    public override float alpha
    {
        get { return mAlpha; }
        set { mAlpha = Math.Max(0f, Math.Min(1f, value)); }
    }

    public int depth { get; set; }

    public Vector2 clipOffset { get; set; }

    public Vector4 baseClipRegion { get; set; }

    /// <summary>Size of the clipped view (the screen when the panel does not clip).</summary>
    public Vector2 GetViewSize()
    {
        Vector4 r = baseClipRegion;
        return r.z > 0f && r.w > 0f ? new Vector2(r.z, r.w) : new Vector2(Screen.width, Screen.height);
    }

    internal Vector2 clipCenter
    {
        get { return new Vector2(baseClipRegion.x + clipOffset.x, baseClipRegion.y + clipOffset.y); }
    }

    /// <summary>
    /// How far content spanning min..max (panel space) must move to sit in the clipped view:
    /// content that fits is pushed inside, larger content is pulled until it covers the view.
    /// </summary>
    public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
    {
        Vector2 c = clipCenter, size = GetViewSize();
        return new Vector3(
            Constrain(min.x, max.x, c.x - size.x * 0.5f, c.x + size.x * 0.5f),
            Constrain(min.y, max.y, c.y - size.y * 0.5f, c.y + size.y * 0.5f), 0f);
    }

    static float Constrain(float min, float max, float areaMin, float areaMax)
    {
        if (max - min <= areaMax - areaMin)
        {
            if (min < areaMin) return areaMin - min;
            if (max > areaMax) return areaMax - max;
        }
        else
        {
            if (min > areaMin) return areaMin - min;
            if (max < areaMax) return areaMax - max;
        }
        return 0f;
    }
}
