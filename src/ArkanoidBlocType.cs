/*
 * Names block kinds with explicit values 0 to 8, None being 0.
 */
using UnityEngine;

public enum ArkanoidBlocType
{
    None = 0,
    Green = 1,
    Purple = 2,
    Blue = 3,
    Yellow = 4,
    Red = 5,
    Silver = 6,
    Gold = 7,
    Diamond = 8
}
