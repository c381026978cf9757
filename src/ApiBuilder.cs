/*
 * Base for fluent API calls: a subclass supplies CallApi, the caller chains OnError and then Call,
 * which queues the request on a ThreadPool worker. Failures come back through ApiError, which
 * routes by error code to retry, session-expired or error-callback handling, with UI work and
 * callbacks passed through MainThread.Call. Retry count and session-expired flag live on the
 * instance, so reusing a builder carries them over.
 */
using System;
using System.Threading;
using IO.Swagger.Client;
using UnityEngine;
using UnityEngine.Events;

public abstract class ApiBuilder
{
    public delegate void ErrorAction(ApiException e);

    private ErrorAction _error;

    /// <summary>
    /// Counts timeouts over the builder's life and is not reset here, so one builder makes at most
    /// four attempts: the first plus three retries.
    /// </summary>
    private int _retries;

    /// <summary>
    /// Set while a session-expired box is showing so repeated 401s on this builder don't stack
    /// boxes; cleared when its OK button is pressed.
    /// </summary>
    private bool _sessionExpired;

    protected abstract void CallApi(object state);

    protected ApiBuilder()
    {
    }

    public ApiBuilder OnError(ErrorAction action)
    {
        _error = action;
        return this;
    }

    public void Call()
    {
        ThreadPool.QueueUserWorkItem(o =>
        {
            // Offline mode skips the request and reports a code-0 exception straight to
            // OnHttpError, bypassing ApiError and its timeout retries.
            if (ConnectionType.Instance.Type == ConnectionType.CType.Offline)
            {
                OnHttpError(new ApiException(0, "Offline"));
                return;
            }
            CallApi(o);
        });
    }

    protected void ApiError(ApiException e)
    {
        int errorCode = e.ErrorCode;
        // A bad client version takes precedence over every error code, including 0 and 401, and
        // ends in a quit prompt instead of the error callback.
        if (DofusPetsApi.Instance.BadVersion)
        {
            OnBadVersion();
            return;
        }
        if (errorCode == 0) //Timeout or NoConnection
        {
            OnTimeout(e);
        }
        else if (errorCode == 401) //Unauthorized
        {
            OnAuthorizationError(e);
        }
        else if (errorCode < 600) //Http Error
        {
            OnHttpError(e);
        }
        else //Api Error or does not answer
        {
            OnApiError(e);
        }
    }

    private void OnBadVersion()
    {
        MainThread.Call(() =>
        {
            UiMessageBoxController messageBox = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
            messageBox.Message.text = TranslationBase.Instance.GetTranslationFor("BadClientVersion");
            messageBox.SetDefaultButton(UiMessageBoxController.Color.Green, TranslationBase.Instance.GetTranslationFor("OK"),
                Application.Quit);
            messageBox.ScrollIn();
        });
    }

    private void OnTimeout(ApiException e)
    {
        MainThread.Call(() => { Debug.LogWarning("Api Timeout"); });
        DofusPetsApi.Instance.Connected = false;
        // Retries run synchronously on the same worker thread: _retries goes 1, 2, 3 with a retry
        // each, then the fourth timeout reports the error.
        if (++_retries <= 3)
        {
            CallApi(null);
        }
        else
        {
            OnHttpError(e);
        }
    }

    private void OnAuthorizationError(ApiException e)
    {
        MainThread.Call(() => { Debug.LogWarning("Auth error :" + e); });
        // The expiry box appears only when an error callback was registered; that callback itself
        // is not invoked for 401, and without one the error is only logged.
        if (_error != null && !_sessionExpired)
        {
            MainThread.Call(delegate
            {
                SaveManager.Instance.SaveEnabled = false;
                _sessionExpired = true;
                UiMessageBoxController controller = MessageBox2.Instance.Create(MessageBox2.BoxType.Default);
                controller.Message.text = TranslationBase.Instance.GetTranslationFor("SessionExpired");
                controller.SetDefaultButton(UiMessageBoxController.Color.Orange,
                    TranslationBase.Instance.GetTranslationFor("OK"), delegate
                    {
                        _sessionExpired = false;
                        SceneHandler.Reconnect();
                    });
                controller.ScrollIn();
            });
        }
    }

    private void OnHttpError(ApiException e)
    {
        MainThread.Call(() => { Debug.LogWarning("Http error :" + e); });
        if (_error != null)
        {
            MainThread.Call(delegate { _error(e); });
        }
    }

    private void OnApiError(ApiException e)
    {
        MainThread.Call(() => { Debug.LogWarning("Api error :" + e); });
        if (_error != null)
        {
            MainThread.Call(delegate { _error(e); });
        }
    }
}
