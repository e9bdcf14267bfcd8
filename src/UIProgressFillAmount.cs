using LuaInterface;
using UnityEngine;

/// <summary>
/// Runs the sprite's fill to a value over a given time and calls the Lua function set with
/// SetLuaFunc when it gets there.
/// </summary>
public class UIProgressFillAmount : MonoBehaviour
{
    private UISprite mSprite;
    private LuaFunction mFunc;
    private float mFrom;
    private float mTo;
    private float mDuration;
    private float mTime;
    private bool mIsPlaying;

    void Awake()
    {
        mSprite = GetComponent<UISprite>();
    }

    /// <summary>
    /// Runs the fill to toValue over time seconds, from empty when isBegin, else from where it is.
    /// </summary>
    public void Play(float time, float toValue, bool isBegin)
    {
        if (mSprite == null) return;

        if (isBegin) mSprite.fillAmount = 0f;
        mFrom = mSprite.fillAmount;
        mTo = toValue;
        mDuration = time;
        mTime = 0f;
        mIsPlaying = true;
    }

    /// <summary>
    /// Stops the run where it is, without the callback.
    /// </summary>
    public void Stop()
    {
        mIsPlaying = false;
    }

    /// <summary>
    /// Sets the function called at the end of every run.
    /// </summary>
    public void SetLuaFunc(LuaFunction func)
    {
        mFunc = func;
    }

    void Update()
    {
        if (!mIsPlaying) return;

        mTime += Time.deltaTime;
        if (mTime < mDuration)
        {
            mSprite.fillAmount = mFrom + (mTo - mFrom) * (mTime / mDuration);
            return;
        }

        mSprite.fillAmount = mTo;
        mIsPlaying = false;
        if (mFunc != null) mFunc.Call();
    }
}
