/*
 * A deferred, chainable request. The constructor stores the work, OnSuccess and Onerror add
 * handlers and return the same object, and Call runs the work, which reports back through
 * NotifySuccess or NotifyError.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using Facebook.MiniJSON;

public class FcbCall
{
    readonly Action<FcbCall> _call;
    private event Action<Dictionary<string, object>> _onSuccess;
    private event Action _onError;

    public FcbCall(Action<FcbCall> call)
    {
        _call = call;
    }

    public FcbCall OnSuccess(Action<Dictionary<string, object>> callback)
    {
        _onSuccess += callback;
        return this;
    }

    public FcbCall Onerror(Action callback)
    {
        _onError += callback;
        return this;
    }

    public void NotifySuccess(Dictionary<string, object> dic = null)
    {
        _onSuccess(dic);
    }

    public void NotifyError()
    {
        if (_onError != null)
            _onError();
    }

    public void Call()
    {
        // Only exceptions thrown while the work runs synchronously are caught here; they are
        // logged and sent to the error handlers.
        try
        {
            _call(this);
        }
        catch(Exception ex)
        {
            UnityEngine.Debug.LogError(ex);
            if (_onError != null)
                _onError();
        }
    }
}
