/*
 * Square states: Empty zero, the default, and Color one.
 */
using UnityEngine;

public enum TenTenSquareType
{
	Empty,
	Color
}
