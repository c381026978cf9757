using UnityEngine;

/// <summary>
/// League values, NONE first so a default-initialized field holds NONE.
/// </summary>
public enum BeautyContestLeague
{
	NONE,
    BRONZE,
    SILVER,
    GOLD,
    PLATINIUM,
    DIAMOND
}
