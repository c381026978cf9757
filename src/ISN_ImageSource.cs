using UnityEngine;

/// <summary>
/// Three image sources: Library zero, Album one, Camera two.
/// </summary>
public enum ISN_ImageSource
{
	Library,
	Album,
	Camera
}
