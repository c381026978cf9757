/*
 * Scales the main camera's orthographic size by 0.75 divided by screen width-over-height.
 */
using UnityEngine;

public class CameraResizer : MonoBehaviour
{
    public const float DefaultRatio = .75f;

    public void Awake()
    {
        var ratio = (float)Screen.width / (float)Screen.height;
        Camera.main.orthographicSize *= DefaultRatio / ratio;
    }
}
