// Stand-in for the IronSource ads SDK: no ad is ever available; showing a rewarded video fails through onRewardedVideoAdShowFailedEvent. Not the real library (see README.md).
using System;
using UnityEngine;

public static class IronSourceAdUnits
{
    public const string REWARDED_VIDEO = "rewardedvideo";
}

public class IronSourceError
{
    private readonly int code;
    private readonly string description;

    public IronSourceError(int errorCode, string errorDescription)
    {
        code = errorCode;
        description = errorDescription;
    }

    public override string ToString()
    {
        return code + " : " + description;
    }
}

public class IronSourcePlacement
{
    private readonly string placementName;

    public IronSourcePlacement(string placementName)
    {
        this.placementName = placementName;
    }

    public override string ToString()
    {
        return placementName;
    }
}

/// <summary>The SDK's events; FrameDriver.Reset drops their handlers.</summary>
public static class IronSourceEvents
{
    public static event Action onRewardedVideoAdOpenedEvent;
    public static event Action onRewardedVideoAdClosedEvent;
    public static event Action<bool> onRewardedVideoAvailabilityChangedEvent;
    public static event Action onRewardedVideoAdStartedEvent;
    public static event Action onRewardedVideoAdEndedEvent;
    public static event Action<IronSourcePlacement> onRewardedVideoAdRewardedEvent;
    public static event Action<IronSourceError> onRewardedVideoAdShowFailedEvent;

    static IronSourceEvents()
    {
        FrameDriver.ResetDone += () =>
        {
            onRewardedVideoAdOpenedEvent = null;
            onRewardedVideoAdClosedEvent = null;
            onRewardedVideoAvailabilityChangedEvent = null;
            onRewardedVideoAdStartedEvent = null;
            onRewardedVideoAdEndedEvent = null;
            onRewardedVideoAdRewardedEvent = null;
            onRewardedVideoAdShowFailedEvent = null;
        };
    }

    internal static void RaiseAvailabilityChanged(bool available)
    {
        if (onRewardedVideoAvailabilityChangedEvent != null) onRewardedVideoAvailabilityChangedEvent(available);
    }

    internal static void RaiseShowFailed(IronSourceError error)
    {
        if (onRewardedVideoAdShowFailedEvent != null) onRewardedVideoAdShowFailedEvent(error);
    }
}

public class IronSource
{
    private static readonly IronSource agent = new IronSource();

    public static IronSource Agent
    {
        get { return agent; }
    }

    /// <summary>Reports at once that no rewarded video is available.</summary>
    public void init(string appKey, params string[] adUnits)
    {
        IronSourceEvents.RaiseAvailabilityChanged(false);
    }

    public IronSourcePlacement getPlacementInfo(string placementName)
    {
        return new IronSourcePlacement(placementName);
    }

    public bool isRewardedVideoPlacementCapped(string placementName)
    {
        return false;
    }

    public void showRewardedVideo()
    {
        IronSourceEvents.RaiseShowFailed(new IronSourceError(509, "No ads to show (stand-in)"));
    }

    public void showRewardedVideo(string placementName)
    {
        showRewardedVideo();
    }
}
