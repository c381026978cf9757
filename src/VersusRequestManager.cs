/*
 * Holds the latest versus requests from the web service in one shared instance. Refresh replaces
 * the list only on success and keeps the old contents on error. It calls the optional callback
 * either way, so callers always resume.
 */
using System;
using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using UnityEngine;

public class VersusRequestManager
{
    public static readonly VersusRequestManager Instance = new VersusRequestManager();

    private readonly List<VersusRequest> _requests = new List<VersusRequest>();

    public List<VersusRequest> Requests()
    {
        // Returns the live list, which Refresh clears and refills in place.
        return _requests;
    }
    
    public void Refresh(Action callback = null)
    {
        Debug.Log("Refresh versus requests");
        DofusPetsApi.Instance.VersusRequestList()
            .OnSuccess(result =>
            {
                Clear();
                _requests.AddRange(result);
                callback?.Invoke();
            })
            .OnError(e =>
            {
                Debug.LogWarning("Unable to load Versus requests : " + e.ErrorCode + " > " + e.ErrorContent);
                callback?.Invoke();
            }).Call();
    }

    public void Clear()
    {
        _requests.Clear();
    }
}
