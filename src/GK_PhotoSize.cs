using UnityEngine;

/// <summary>
/// Two photo sizes; the small size is zero and the default.
/// </summary>
public enum GK_PhotoSize
{
    GKPhotoSizeSmall,
    GKPhotoSizeNormal
}
