using UnityEngine;

/// <summary>
/// Yes is 0 and No is 1, unlike Convert.ToInt32 of a bool.
/// </summary>
public enum ISN_Bool
{
	Yes,
	No
}
