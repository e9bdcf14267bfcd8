using LuaInterface;
using UnityEngine;

/// <summary>
/// A user's photo on the UITexture beside it, fetched from a file or URL through the
/// UITextureLoader cache.
/// </summary>
public class UIUserPhoto : MonoBehaviour
{
    /// <summary>
    /// Seconds the new photo takes to fade in after EasingPhoto.
    /// </summary>
    private const float EASE_TIME = 0.3f;

    private UITexture mTexture;
    /// <summary>
    /// The photo last asked for; one fetched for an earlier request is not shown.
    /// </summary>
    private string mRequest;
    private float mEaseTime = -1f;

    void Awake()
    {
        mTexture = GetComponent<UITexture>();
    }

    /// <summary>
    /// Shows the photo of user index from url, then calls func, if any. An empty url takes the
    /// photo off.
    /// </summary>
    public void SetPhoto(string index, string url, LuaFunction func)
    {
        if (string.IsNullOrEmpty(url))
        {
            mRequest = null;
            if (mTexture != null) mTexture.mainTexture = null;
            return;
        }
        Show(index + "|" + url, url, false, func);
    }

    /// <summary>
    /// Shows the photo at url, then calls func, if any.
    /// </summary>
    public void LoadPhoto(string url, LuaFunction func)
    {
        Show(url, url, false, func);
    }

    /// <summary>
    /// Takes over the photo src shows, then fades in the photo at resUrl and calls func, if any.
    /// </summary>
    public void EasingPhoto(UIUserPhoto src, string resUrl, LuaFunction func)
    {
        if (mTexture != null && src != null && src.mTexture != null)
        {
            mTexture.mainTexture = src.mTexture.mainTexture;
        }
        Show(resUrl, resUrl, true, func);
    }

    private void Show(string request, string url, bool ease, LuaFunction func)
    {
        mRequest = request;
        StartCoroutine(UITextureLoader.Load(url, tex =>
        {
            if (mRequest != request) return;
            if (mTexture != null)
            {
                mTexture.mainTexture = tex;
                if (ease)
                {
                    mTexture.alpha = 0f;
                    mEaseTime = 0f;
                }
            }
            if (func != null) func.Call();
        }));
    }

    void Update()
    {
        if (mEaseTime < 0f || mTexture == null) return;

        mEaseTime += Time.deltaTime;
        mTexture.alpha = mEaseTime >= EASE_TIME ? 1f : mEaseTime / EASE_TIME;
        if (mEaseTime >= EASE_TIME) mEaseTime = -1f;
    }
}
