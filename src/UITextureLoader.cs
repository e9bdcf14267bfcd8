using System;
using System.Collections;
using System.Collections.Generic;
using LuaInterface;
using UnityEngine;

/// <summary>
/// Shows an image from a file or a URL on the UITexture beside it. Images are fetched with WWW
/// and kept in a cache shared by all loaders, so an image is fetched once per URL.
/// </summary>
public class UITextureLoader : MonoBehaviour
{
    private static Dictionary<string, Texture2D> sCache = new Dictionary<string, Texture2D>();

    private UITexture mTexture;
    /// <summary>
    /// The URL last asked for; an image fetched for an earlier one is not shown.
    /// </summary>
    private string mUrl;

    void Awake()
    {
        mTexture = GetComponent<UITexture>();
    }

    /// <summary>
    /// Shows the image at url (from the cache, or once fetched) and then calls func, if any.
    /// </summary>
    public void SetImage(string url, LuaFunction func)
    {
        mUrl = url;
        StartCoroutine(Load(url, tex =>
        {
            if (mUrl != url) return;
            if (mTexture != null) mTexture.mainTexture = tex;
            if (func != null) func.Call();
        }));
    }

    /// <summary>
    /// Drops the image at url from the cache and from this texture if it shows it.
    /// </summary>
    public void ClearImage(string url)
    {
        ClearCache(url);
        if (mUrl == url)
        {
            ClearMainTexture();
        }
    }

    /// <summary>
    /// Drops the image at url from the cache, so it is fetched again next time.
    /// </summary>
    public static void ClearCache(string url)
    {
        sCache.Remove(url);
    }

    /// <summary>
    /// Takes the image off this texture.
    /// </summary>
    public void ClearMainTexture()
    {
        mUrl = null;
        if (mTexture != null) mTexture.mainTexture = null;
    }

    /// <summary>
    /// Gives done the image at url: at once from the cache, else once fetched and cached. A fetch
    /// that fails is logged and done is not called.
    /// </summary>
    internal static IEnumerator Load(string url, Action<Texture2D> done)
    {
        Texture2D tex;
        if (string.IsNullOrEmpty(url)) yield break;
        if (!sCache.TryGetValue(url, out tex))
        {
            WWW www = new WWW(url);
            yield return www;
            if (!string.IsNullOrEmpty(www.error))
            {
                Debug.LogWarning("UITextureLoader: " + url + ": " + www.error);
                yield break;
            }

            tex = new Texture2D(2, 2);
            if (!ImageConversion.LoadImage(tex, www.bytes))
            {
                Debug.LogWarning("UITextureLoader: " + url + ": not an image");
                yield break;
            }
            sCache[url] = tex;
        }
        done(tex);
    }
}
