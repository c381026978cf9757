/*
 * Shows a native web view with close, back and forward buttons. Load starts a coroutine that
 * creates a WebViewObject with logging callbacks and sets a top margin of 175. An address starting
 * with "http" is loaded directly. Any other value is treated as a StreamingAssets file: the .jpg
 * and .html are copied to persistent data and the local html is opened. Update keeps the
 * navigation buttons in step with the view's history, and closing destroys both objects before
 * invoking OnClose.
 */
using System;
using System.IO;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class SampleWebView : MonoBehaviour
{

    public string Url;
    private WebViewObject webViewObject;
    public Button CloseButton;
    public Button BackButton;
    public Button ForwardButton;
    public System.Action OnClose;

    public void Load() {
        StartCoroutine(LoadWebView());
    }

    IEnumerator LoadWebView() {
        var go = new GameObject("WebViewObject");
        webViewObject = go.AddComponent<WebViewObject>();
        webViewObject.Init(
            (msg) => {
                Debug.Log(string.Format("CallFromJS[{0}]", msg));
            },
            false,
            string.Empty,
            (msg) => {
                Debug.Log(string.Format("CallOnError[{0}]", msg));
            },
            (msg) => {
                Debug.Log(string.Format("CallOnLoaded[{0}]", msg));
                // After each page load, this script calls back into Unity with the user agent,
                // which the first callback logs.
                webViewObject.EvaluateJS("Unity.call('ua=' + navigator.userAgent)");
            },
            true
        );

        webViewObject.SetMargins(0, 175, 0, 0);
        webViewObject.SetVisibility(true);

        if (Url.StartsWith("http")) {
            // Spaces are encoded so the address stays valid.
            webViewObject.LoadURL(Url.Replace(" ", "%20"));
        } else {
            var exts = new string[]{
                ".jpg",
                ".html"  // should be last
            };
            foreach (var ext in exts) {
                // Example: "page.html" becomes "page.jpg" on the first pass.
                var url = Url.Replace(".html", ext);
                var src = System.IO.Path.Combine(Application.streamingAssetsPath, url);
                var dst = System.IO.Path.Combine(Application.persistentDataPath, url);
                byte[] result = null;
                // A path with a scheme cannot be read with File, so it is fetched through WWW
                // instead.
                if (src.Contains("://")) {  // for Android
                    var www = new WWW(src);
                    yield return www;
                    result = www.bytes;
                } else {
                    result = System.IO.File.ReadAllBytes(src);
                }
                System.IO.File.WriteAllBytes(dst, result);
                if (ext == ".html") {
                    webViewObject.LoadURL("file://" + dst.Replace(" ", "%20"));
                    break;
                }
            }
        }
        // The buttons are wired only after the content has been requested.
        CloseButton.onClick.AddListener(CloseWebView);
        BackButton.onClick.AddListener(GoBack);
        ForwardButton.onClick.AddListener(GoForward);
        

        yield break;
    }

    void Update() {
        BackButton.interactable = webViewObject.CanGoBack();
        ForwardButton.interactable = webViewObject.CanGoForward();
    }

    void GoForward() {
        webViewObject.GoForward();
    }

    void GoBack() {
        webViewObject.GoBack();
    }

    void CloseWebView() {
        Destroy(gameObject);
        // The web view sits on its own GameObject, so it must be destroyed separately.
        Destroy(webViewObject.gameObject);
        if (OnClose != null) {
            OnClose();
        }
    }
}
