/*
 * Enlarges the camera's orthographic size by ten percent, unless the false flag makes the
 * component remove itself first.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class IPhoneXCamera : MonoBehaviour
{
    void Start()
    {
        bool isIPhoneX = false;
        if (!isIPhoneX)
        {
            DestroyImmediate(this);
            return;
        }
        GetComponent<Camera>().orthographicSize *= 1.1f;
    }
}
