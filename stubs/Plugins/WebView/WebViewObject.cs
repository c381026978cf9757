// Stand-in for unity-webview (WebViewObject): there is no web view here; a page load reports an error through the error callback and there is no history. Not the real library (see README.md).
using System;
using UnityEngine;

public class WebViewObject : MonoBehaviour
{
    private Action<string> onError;

    public void Init(Action<string> cb = null, bool transparent = false, string ua = "", Action<string> err = null, Action<string> ld = null, bool enableWKWebView = false)
    {
        onError = err;
    }

    public void LoadURL(string url)
    {
        if (onError != null) onError("No web view here (stand-in): " + url);
    }

    public void EvaluateJS(string js)
    {
    }

    public void SetMargins(int left, int top, int right, int bottom)
    {
    }

    public void SetVisibility(bool v)
    {
    }

    public bool CanGoBack()
    {
        return false;
    }

    public bool CanGoForward()
    {
        return false;
    }

    public void GoBack()
    {
    }

    public void GoForward()
    {
    }
}
