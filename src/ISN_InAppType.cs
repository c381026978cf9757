using UnityEngine;

/// <summary>
/// Two in-app product kinds; Consumable is zero and the default.
/// </summary>
public enum ISN_InAppType
{
	Consumable,
	NonConsumable
}
