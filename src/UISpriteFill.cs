using UnityEngine;

/// <summary>
/// Empties the sprite's fill from full over a given time, as a countdown ring does.
/// </summary>
public class UISpriteFill : MonoBehaviour
{
    private UISprite mSprite;
    private float mDuration;
    private float mTime;
    private bool mIsPlaying;

    void Awake()
    {
        mSprite = GetComponent<UISprite>();
    }

    /// <summary>
    /// Starts again from a full sprite and empties it over duration seconds.
    /// </summary>
    public void Play(float duration)
    {
        mDuration = duration;
        mTime = 0f;
        mIsPlaying = true;
        SetFill(duration > 0f ? 1f : 0f);
    }

    /// <summary>
    /// Stops the countdown, leaving the fill where it is.
    /// </summary>
    public void Stop()
    {
        mIsPlaying = false;
    }

    void Update()
    {
        if (!mIsPlaying) return;

        mTime += Time.deltaTime;
        if (mTime >= mDuration)
        {
            mIsPlaying = false;
            SetFill(0f);
            return;
        }
        SetFill(1f - mTime / mDuration);
    }

    private void SetFill(float value)
    {
        if (mSprite != null) mSprite.fillAmount = value;
    }
}
