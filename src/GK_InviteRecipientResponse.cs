using UnityEngine;

/// <summary>
/// Six invite-response outcomes, Accepted being zero and the default value.
/// </summary>
public enum GK_InviteRecipientResponse
{
    Accepted,
    Declined,
    Failed,
    Incompatible,
    UnableToConnect,
    NoAnswer
}
