/*
 * Square colors, None at zero, then five colors one to five.
 */
using UnityEngine;

public enum TenTenSquareColorType
{
	None,
	Red,
	Green,
	Blue,
	Pink,
	Yellow
}
