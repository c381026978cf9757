/*
 * Three bonus kinds, KAMA zero, INVUL one, BOMB two.
 */
using UnityEngine;

public enum SnakeBonusType
{
	KAMA,
	INVUL,
	BOMB
}
