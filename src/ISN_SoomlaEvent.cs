using UnityEngine;

/// <summary>
/// Events start at 1: FINISHED 2, CANCELLED 3, FAILED 4; zero is unnamed.
/// </summary>
public enum ISN_SoomlaEvent
{
	STARTED = 1,
	FINISHED,
	CANCELLED,
	FAILED
}
