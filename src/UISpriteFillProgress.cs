using System;
using LuaInterface;
using UnityEngine;

/// <summary>
/// Runs the sprite's fill from where it is to a new value at a steady speed, then calls back.
/// </summary>
public class UISpriteFillProgress : MonoBehaviour
{
    /// <summary>
    /// Fill a second: an empty sprite fills in one second.
    /// </summary>
    private const float SPEED = 1f;
    private UISprite mSprite;
    private float mTarget;
    private LuaFunction mFunc;
    private bool mIsRunning;

    void Awake()
    {
        mSprite = GetComponent<UISprite>();
    }

    /// <summary>
    /// Runs the fill to value (kept within 0..1) and calls func once it gets there; a run still
    /// going is replaced without its callback.
    /// </summary>
    public void StartProgress(float value, LuaFunction func)
    {
        mTarget = Math.Max(0f, Math.Min(1f, value));
        mFunc = func;
        mIsRunning = true;
    }

    void Update()
    {
        if (!mIsRunning) return;

        float fill = mSprite != null ? mSprite.fillAmount : mTarget;
        float step = SPEED * Time.deltaTime;
        fill = Math.Abs(mTarget - fill) <= step ? mTarget : fill + (mTarget > fill ? step : -step);
        if (mSprite != null) mSprite.fillAmount = fill;
        if (fill != mTarget) return;

        mIsRunning = false;
        LuaFunction func = mFunc;
        mFunc = null;
        if (func != null) func.Call();
    }
}
