using UnityEngine;

/// <summary>
/// Connection states; Unknown is zero so uninitialized values read as Unknown.
/// </summary>
public enum GK_PlayerConnectionState
{
    Unknown,
    Connected,
    Disconnected
}
