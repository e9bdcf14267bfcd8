// Stand-in for NGUI's widgets (NGUI, not available here): UIRect, UIWidget, UIBasicSprite,
// UISprite and UITexture keep their values (colour, alpha, size, depth, sprite, fill, texture)
// with nothing drawn. A widget's rectangle is centred on its transform.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
    public abstract float alpha { get; set; }

    /// <summary>
    /// NGUI re-reads the parent rect and panel here. The stand-in keeps no links to its parents
    /// (no anchors, no panel), so there is nothing to refresh.
    /// </summary>
    public void ParentHasChanged()
    {
    }
}

public class UIWidget : UIRect
{
    // NGUI's values (0..8, row by row from the top left): scripts pass a pivot as its int value.
    public enum Pivot { TopLeft = 0, Top = 1, Bottom = 7 }

    Color mColor = Color.white;

    public Color color { get { return mColor; } set { mColor = value; } }

    public override float alpha { get { return mColor.a; } set { mColor.a = value; } }

    public int depth { get; set; }

    public int width { get; set; } = 100;

    public int height { get; set; } = 100;

    public Vector2 localSize { get { return new Vector2(width, height); } }

    /// <summary>Gives the widget its content's native size; a plain widget has none.</summary>
    public virtual void MakePixelPerfect()
    {
    }
}

public abstract class UIBasicSprite : UIWidget
{
    // Scripts pass a flip as NGUI's int value and name none.
    public enum Flip { }

    float mFillAmount = 1f;

    /// <summary>How much of the sprite is shown, 0..1.</summary>
    public float fillAmount
    {
        get { return mFillAmount; }
        set { mFillAmount = Math.Max(0f, Math.Min(1f, value)); }
    }

    public Flip flip { get; set; }

    public Color gradientTop = Color.white;
    public Color gradientBottom = Color.white;
}

public class UISprite : UIBasicSprite
{
    public INGUIAtlas atlas { get; set; }

    public string spriteName { get; set; }

    /// <summary>Offsets of the four corners (the project's NGUI bends sprites with them).</summary>
    public Vector2[] vertsOffset = new Vector2[4];

    public void SetVertexOffset(int index, Vector2 offset)
    {
        vertsOffset[index] = offset;
    }

    /// <summary>Takes the size of the sprite's entry in its atlas, when there is one.</summary>
    public override void MakePixelPerfect()
    {
        UISpriteData data = atlas != null ? atlas.GetSprite(spriteName) : null;
        if (data == null) return;
        width = data.width;
        height = data.height;
    }
}

public class UITexture : UIWidget
{
    public Texture mainTexture { get; set; }

    /// <summary>Takes the texture's size, when there is a texture.</summary>
    public override void MakePixelPerfect()
    {
        if (mainTexture == null) return;
        width = mainTexture.width;
        height = mainTexture.height;
    }
}

/// <summary>An atlas as the sprites see it (the interface form of NGUI 2018.3 and later).</summary>
public interface INGUIAtlas
{
    string name { get; }
    List<UISpriteData> spriteList { get; }
    UISpriteData GetSprite(string name);
}

/// <summary>An atlas component: the named sprites it holds and their sizes.</summary>
public class UIAtlas : MonoBehaviour, INGUIAtlas
{
    List<UISpriteData> mSprites = new List<UISpriteData>();

    public List<UISpriteData> spriteList { get { return mSprites; } }

    /// <summary>The sprite with this name, or null.</summary>
    public UISpriteData GetSprite(string name)
    {
        return string.IsNullOrEmpty(name) ? null : mSprites.Find(s => s.name == name);
    }
}

public class UISpriteData
{
    public string name;
    public int width;
    public int height;
}
