using UnityEngine;

/// <summary>
/// Contract for objects that report through IsAlive whether they are still alive.
/// </summary>
public interface IAutomaticDestroyable
{
	bool IsAlive();
}
