/*
 * Wraps the IronSource rewarded-video SDK in one persistent object. Awake keeps the first instance
 * across scene loads and destroys later copies, and Start subscribes to SDK events and initializes
 * the SDK once. Callers poll IsAdAvailable, then call ShowRewardedVideo with a success and a
 * failure callback. These are stored in fields and later invoked from the SDK's rewarded and
 * show-failed events.
 */
using UnityEngine;

public class AdManager : MonoBehaviour
{
    /// <summary>
    /// Assigned by the first Awake to run and stays null until then.
    /// </summary>
    public static AdManager Instance;
    private const string AndroidAppKey = "ANDROID_APP_KEY";
    private const string IOsAppKey = "IOS_APP_KEY";

    private string _appKey;
    private bool _init;
    private System.Action<IronSourcePlacement> _onVideoViewEvent;
    private System.Action _onAdFailedOrSkipEvent;
    private bool _adAvailable;

    private void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
            Destroy(gameObject);
        
    }

    void Start ()
    {
        Initialize();
    }

    private void Initialize()
    {
        // Guards against subscribing the handlers twice, which would fire each stored callback
        // twice per event.
        if (_init)
            return;

        _init = true;
        _appKey = AndroidAppKey;
        // Handlers are attached before init, so events raised after the SDK starts reach them.
        IronSourceEvents.onRewardedVideoAdOpenedEvent += RewardedVideoAdOpenedEvent;
        IronSourceEvents.onRewardedVideoAdClosedEvent += RewardedVideoAdClosedEvent;
        IronSourceEvents.onRewardedVideoAvailabilityChangedEvent += RewardedVideoAvailabilityChangedEvent;
        IronSourceEvents.onRewardedVideoAdStartedEvent += RewardedVideoAdStartedEvent;
        IronSourceEvents.onRewardedVideoAdEndedEvent += RewardedVideoAdEndedEvent;
        IronSourceEvents.onRewardedVideoAdRewardedEvent += RewardedVideoAdRewardedEvent;
        IronSourceEvents.onRewardedVideoAdShowFailedEvent += RewardedVideoAdShowFailedEvent;
        IronSource.Agent.init(_appKey, IronSourceAdUnits.REWARDED_VIDEO);
    }

    public bool IsAdAvailable()
    {
        return _adAvailable;
    }
    
    public void ShowRewardedVideo(System.Action<IronSourcePlacement> onAdSuccessFullyComplete, System.Action onAdFailOrSkipped, string placementName = null)
    {
        if (placementName != null)
        {
            IronSourcePlacement ironSourcePlacement = IronSource.Agent.getPlacementInfo(placementName);
            if (ironSourcePlacement == null)
            {
                Debug.LogError("[IronSource] Invalid placement : " + placementName);
                return;
            }
        }

        // A capped placement also returns early without invoking either callback.
        if (IronSource.Agent.isRewardedVideoPlacementCapped(placementName))
        {
            Debug.LogError("[IronSource] Placement capped : " + placementName);
            return;
        }

        // Each call overwrites the previous pair, so only the most recent caller's callbacks fire.
        _onVideoViewEvent = onAdSuccessFullyComplete;
        _onAdFailedOrSkipEvent = onAdFailOrSkipped;

        if (placementName != null)
        {
            IronSource.Agent.showRewardedVideo(placementName);
        }
        else
            IronSource.Agent.showRewardedVideo();
    }

    private void RewardedVideoAdShowFailedEvent(IronSourceError error)
    {
        Debug.LogWarning("[IronSource] RewardedVideoAdShowFailedEvent : " + error);
        // Null until ShowRewardedVideo has stored a callback, or if the caller passed null.
        if (_onAdFailedOrSkipEvent != null)
            _onAdFailedOrSkipEvent();
    }

    private void RewardedVideoAdRewardedEvent(IronSourcePlacement placement)
    {
        Debug.Log("[IronSource] RewardedVideoAdRewardedEvent with placement : " + placement);
        // Hands the SDK's placement, which carries the reward details, to the caller's success
        // callback.
        if (_onVideoViewEvent != null)
            _onVideoViewEvent(placement);
    }

    private void RewardedVideoAdEndedEvent()
    {
        Debug.Log("[IronSource] RewardedVideoAdEndedEvent");
    }

    private void RewardedVideoAdStartedEvent()
    {
        Debug.Log("[IronSource] RewardedVideoAdStartedEvent");
    }

    private void RewardedVideoAvailabilityChangedEvent(bool available)
    {
        Debug.Log("[IronSource] RewardedVideoAvailabilityChangedEvent " + available);
        // Cached for IsAdAvailable, which reports false until the first availability event
        // arrives.
        _adAvailable = available;
    }

    private void RewardedVideoAdClosedEvent()
    {
        Debug.Log("[IronSource] RewardedVideoAdClosedEvent");
    }

    private void RewardedVideoAdOpenedEvent()
    {
        Debug.Log("[IronSource] RewardedVideoAdOpenedEvent");
    }
}
