using UnityEngine;

/// <summary>
/// Participant statuses from Unknown at zero through Done at five.
/// </summary>
public enum GK_TurnBasedParticipantStatus
{
    Unknown,
    Invited,
    Declined,
    Matching,
    Active,
    Done
}
