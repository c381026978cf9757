using UnityEngine;

/// <summary>
/// Match statuses, Unknown zero, then Open, Ended, Matching in order.
/// </summary>
public enum GK_TurnBasedMatchStatus
{
    Unknown,
    Open,
    Ended,
    Matching
}
