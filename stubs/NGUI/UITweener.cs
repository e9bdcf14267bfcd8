// Stand-in for NGUI's tweening components (NGUI, not available here): UITweener and the two tweens
// the game sets up (TweenHeight, TweenPosition), UIPlayTween that plays a group of them, and
// UISpriteAnimation with the project's own additions (OnComplete, maxFrame, Index, Snap).
// A tweener runs linearly over its duration (1 s) while enabled, forward or in reverse.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : MonoBehaviour
{
    internal float duration = 1f;
    internal int tweenGroup;
    internal Action finished;

    float mFactor;
    float mDirection = 1f;

    /// <summary>
    /// Puts the tween back at its start: the from end when it plays forward, the to end when it
    /// plays in reverse.
    /// </summary>
    public void ResetToBeginning()
    {
        mFactor = mDirection > 0f ? 0f : 1f;
        OnUpdate(mFactor);
    }

    internal void Play(bool forward, bool reset)
    {
        mDirection = forward ? 1f : -1f;
        if (reset) ResetToBeginning();
        enabled = true;
    }

    void Update()
    {
        mFactor += mDirection * (duration > 0f ? Time.deltaTime / duration : 1f);
        bool done = mDirection > 0f ? mFactor >= 1f : mFactor <= 0f;
        mFactor = Math.Max(0f, Math.Min(1f, mFactor));
        OnUpdate(mFactor);
        if (!done) return;
        enabled = false;
        Action callback = finished;
        finished = null;
        if (callback != null) callback();
    }

    /// <summary>Applies the tween at factor 0 (from) .. 1 (to).</summary>
    protected abstract void OnUpdate(float factor);
}

/// <summary>Tweens the height of the widget on its object.</summary>
public class TweenHeight : UITweener
{
    public int from = 100;
    public int to = 100;

    protected override void OnUpdate(float factor)
    {
        UIWidget widget = GetComponent<UIWidget>();
        if (widget != null) widget.height = (int)Math.Round(from + (to - from) * factor);
    }
}

/// <summary>Tweens the local position of its object.</summary>
public class TweenPosition : UITweener
{
    public Vector3 from;
    public Vector3 to;

    protected override void OnUpdate(float factor)
    {
        transform.localPosition = from + (to - from) * factor;
    }
}

/// <summary>
/// Plays the tweeners of tweenGroup on its object; onFinished runs once all of them have ended
/// (not at all when the object has none).
/// </summary>
public class UIPlayTween : MonoBehaviour
{
    public int tweenGroup;
    public bool resetOnPlay;
    public List<EventDelegate> onFinished = new List<EventDelegate>();

    int mActive;

    public void Play(bool forward)
    {
        var tweens = new List<UITweener>();
        foreach (UITweener tw in gameObject.GetComponents<UITweener>())
            if (tw.tweenGroup == tweenGroup) tweens.Add(tw);
        if (tweens.Count == 0) return;

        mActive = tweens.Count;
        foreach (UITweener tw in tweens)
        {
            tw.finished = OnTweenFinished;
            tw.Play(forward, resetOnPlay);
        }
    }

    void OnTweenFinished()
    {
        if (--mActive == 0) EventDelegate.Execute(onFinished);
    }
}

/// <summary>
/// Steps the sprite on its object through the atlas sprites named namePrefix..., in name order,
/// at framesPerSecond. maxFrame above 0 plays only that many frames; Index is the frame shown;
/// Snap resizes the sprite to each frame. A non-looping animation stops after its last frame,
/// goes back to index 0 for the next Play and calls OnComplete.
/// </summary>
public class UISpriteAnimation : MonoBehaviour
{
    public int maxFrame;
    public int Index;
    public bool Snap = true;
    public EventDelegate.Callback OnComplete;

    string mPrefix = "";
    bool mActive = true;
    float mDelta;
    readonly List<string> mSpriteNames = new List<string>();
    UISprite mSprite;

    public int framesPerSecond { get; set; } = 30;

    public bool loop { get; set; } = true;

    public string namePrefix
    {
        get { return mPrefix; }
        set
        {
            if (mPrefix == value) return;
            mPrefix = value ?? "";
            RebuildSpriteList();
        }
    }

    public void Play()
    {
        mActive = true;
    }

    /// <summary>Plays again from the first frame, showing it at once.</summary>
    public void ResetToBeginning()
    {
        mActive = true;
        mDelta = 0f;
        Index = 0;
        Show();
    }

    /// <summary>Reads the frame names again from the sprite's atlas.</summary>
    public void RebuildSpriteList()
    {
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        mSpriteNames.Clear();
        if (mSprite == null || mSprite.atlas == null) return;
        foreach (UISpriteData data in mSprite.atlas.spriteList)
            if (string.IsNullOrEmpty(mPrefix) || data.name.StartsWith(mPrefix, StringComparison.Ordinal))
                mSpriteNames.Add(data.name);
        mSpriteNames.Sort(string.CompareOrdinal);
    }

    void Start()
    {
        RebuildSpriteList();
    }

    void Update()
    {
        if (!mActive || framesPerSecond <= 0) return;
        if (mSpriteNames.Count == 0) RebuildSpriteList();
        int count = maxFrame > 0 ? Math.Min(maxFrame, mSpriteNames.Count) : mSpriteNames.Count;

        if (count == 0)
        {
            // Nothing to show: a non-looping animation is over at once.
            if (!loop) Finish();
            return;
        }

        mDelta += Time.deltaTime;
        float rate = 1f / framesPerSecond;
        while (mDelta >= rate)
        {
            mDelta -= rate;
            if (++Index >= count)
            {
                Index = 0;
                if (!loop)
                {
                    Finish();
                    return;
                }
            }
            Show();
        }
    }

    void Finish()
    {
        Index = 0;
        mActive = false;
        if (OnComplete != null) OnComplete();
    }

    void Show()
    {
        if (mSprite == null) mSprite = GetComponent<UISprite>();
        if (mSprite == null || Index < 0 || Index >= mSpriteNames.Count) return;
        mSprite.spriteName = mSpriteNames[Index];
        if (Snap) mSprite.MakePixelPerfect();
    }
}
