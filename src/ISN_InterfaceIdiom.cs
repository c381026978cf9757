using UnityEngine;

/// <summary>
/// Device idioms: Phone 0, Pad 1, Undefined -1, so default zero means Phone.
/// </summary>
public enum ISN_InterfaceIdiom
{
	Phone = 0,
	Pad = 1,
	Undefined = -1
}
