/*
 * Holds a shared, in-memory list of incubators that Refresh fills from DofusPetsApi's
 * IncubatorList result.
 */
using System;
using System.Collections.Generic;
using Com.Pelnerix.Dofuspets.Swagger.Model;
using IO.Swagger.Client;

public class IncubatorManager
{
    public static readonly IncubatorManager Instance = new IncubatorManager();

    readonly List<Incubator> _incubators = new List<Incubator>();

    public IncubatorManager()
    {
    }

    public List<Incubator> Incubators()
    {
        // Returns the live list that Refresh mutates, so callers see later changes.
        return _incubators;
    }

    public void Refresh(Action callback = null)
    {
        UnityEngine.Debug.Log("Refresh incubators");

        DofusPetsApi.Instance.IncubatorList().OnSuccess(result =>
        {
            // A successful load replaces the previous contents instead of appending to them.
            Clear();
            _incubators.AddRange(result);

            if (callback != null)
            {
                callback();
            }
        }).OnError(e =>
        {
            UnityEngine.Debug.LogWarning("Unable to load incubators : " + e.ErrorCode + " > " + e.ErrorContent);

            // The callback also runs on failure, with the old list kept, so it cannot tell success
            // from failure.
            if (callback != null)
            {
                callback();
            }
        }).Call();
    }

    public void Clear()
    {
        _incubators.Clear();
    }
}
