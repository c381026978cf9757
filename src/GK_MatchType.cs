using UnityEngine;

/// <summary>
/// Two match types, TurnBased zero and RealTime one.
/// </summary>
public enum GK_MatchType
{
    TurnBased,
    RealTime
}
