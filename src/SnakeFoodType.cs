/*
 * Three food kinds numbered zero to two, RADIS first.
 */
using UnityEngine;

public enum SnakeFoodType
{
	RADIS,
	CARROT,
	BANANA
}
