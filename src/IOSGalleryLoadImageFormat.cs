using UnityEngine;

/// <summary>
/// Two image formats for gallery loading; PNG is zero and default.
/// </summary>
public enum IOSGalleryLoadImageFormat
{
	PNG,
    JPEG
}
