using System;
using UnityEngine;

/// <summary>
/// The in-game web view. There is no browser here: opening a page hands its URL to
/// Application.OpenURL, and the view stays open until Close, when onCloseView is called once.
/// One view is open at a time.
/// </summary>
public class UIWebView : MonoBehaviour
{
    /// <summary>
    /// Whether views show their toolbar; it carries over to later views.
    /// </summary>
    public static bool isShowToolBar = true;

    /// <summary>
    /// Called once when the view closes.
    /// </summary>
    public Action onCloseView;

    private static UIWebView sCurrent;

    /// <summary>
    /// Opens a new view (closing one still open) that calls onClose when it closes.
    /// </summary>
    public static UIWebView Create(Action onClose)
    {
        if (sCurrent != null) Close(0, 0f);

        UIWebView view = new GameObject("UIWebView").AddComponent<UIWebView>();
        view.onCloseView = onClose;
        sCurrent = view;
        return view;
    }

    /// <summary>
    /// Shows the page at url.
    /// </summary>
    public void OpenWebView(string url)
    {
        Application.OpenURL(url);
    }

    /// <summary>
    /// Shows the page at url inside the screen's margins side (left, top, right, bottom), sliding
    /// in from direction over duration seconds; with no view drawn only the page is opened.
    /// </summary>
    public void OpenWebView(string url, Vector4 side, int direction, float duration)
    {
        OpenWebView(url);
    }

    /// <summary>
    /// Closes the open view, after its slide out towards direction over duration seconds.
    /// </summary>
    public static void Close(int direction, float duration)
    {
        UIWebView view = sCurrent;
        if (view == null) return;

        sCurrent = null;
        if (duration > 0f)
        {
            Destroy(view.gameObject, duration);
        }
        else
        {
            Destroy(view.gameObject);
        }
    }

    void OnDestroy()
    {
        if (sCurrent == this) sCurrent = null;

        Action onClose = onCloseView;
        onCloseView = null;
        if (onClose != null) onClose();
    }
}
