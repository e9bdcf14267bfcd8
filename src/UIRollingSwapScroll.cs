using System;
using UnityEngine;

/// <summary>
/// An endless UISwapScrollView that rolls on by itself, one row at a time, as a news ticker does.
/// </summary>
public class UIRollingSwapScroll : UISwapScrollView
{
    /// <summary>
    /// Seconds a roll of one row takes.
    /// </summary>
    private const float ROLL_TIME = 0.5f;
    private float mDelay;
    private float mWait;

    protected override bool isEndless
    {
        get { return true; }
    }

    /// <summary>
    /// Rolls one row on after every pause of delay seconds; 0 or less stops the rolling.
    /// </summary>
    public void DoAutoScroll(int delay)
    {
        mDelay = delay;
        // The wait counts the roll time too, so the first roll starts after a single pause.
        mWait = ROLL_TIME;
    }

    protected override void Update()
    {
        base.Update();
        if (mDelay <= 0f) return;

        mWait += Time.deltaTime;
        if (mWait < mDelay + ROLL_TIME) return;
        mWait = 0f;

        // Each roll ends on a whole row, whatever drag moved the list meanwhile.
        int row = (int)Math.Round((ClipCenter() - mStartClip) / mItemSize);
        ScrollTo(mStartClip + (row + 1) * mItemSize, ROLL_TIME, 1);
    }
}
