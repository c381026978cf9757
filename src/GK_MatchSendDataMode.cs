using UnityEngine;

/// <summary>
/// Two send modes; RELIABLE is zero, hence the default value.
/// </summary>
public enum GK_MatchSendDataMode
{
    RELIABLE,
    UNRELIABLE
}
