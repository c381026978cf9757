/*
 * Shrinks its RectTransform's scale to ninety percent, though with the flag false the component
 * removes itself first.
 */
using UnityEngine;

public class IPhoneXElement : MonoBehaviour
{
    void Start()
    {
        bool isIPhoneX = false;
        if (!isIPhoneX)
        {
            DestroyImmediate(this);
            return;
        }
        RectTransform RT = GetComponent<RectTransform>();
        RT.localScale = RT.localScale * 0.9f;
    }
}
