using UnityEngine;





/// <summary>
/// Provider pub type 
/// </summary>
public enum AdProvider
{
    /// <summary>
    /// Values follow declaration order, so reordering changes each provider's number.
    /// </summary>
    UnityAds,
    Chartboost
}
