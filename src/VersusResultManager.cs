/*
 * Holds the latest versus results from the web service in one shared instance. Refresh replaces
 * the list only on success and keeps the old contents on error. It calls the optional callback
 * either way, so callers always resume.
 */
using System;
using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using UnityEngine;

public class VersusResultManager
{
    public static readonly VersusResultManager Instance = new VersusResultManager();

    private readonly List<VersusResult> _results = new List<VersusResult>();

    public List<VersusResult> Results()
    {
        // Returns the live list, which Refresh clears and refills in place.
        return _results;
    }

    public void Refresh(Action callback = null)
    {
        Debug.Log("Refresh versus results");
        DofusPetsApi.Instance.VersusResultList()
            .OnSuccess(result =>
            {
                Clear();
                _results.AddRange(result);
                callback?.Invoke();
            })
            .OnError(e =>
            {
                Debug.LogWarning("Unable to load Versus results : " + e.ErrorCode + " > " + e.ErrorContent);
                callback?.Invoke();
            }).Call();
    }

    public void Clear()
    {
        _results.Clear();
    }
}
