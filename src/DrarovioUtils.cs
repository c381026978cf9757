using UnityEngine;

public static class DrarovioUtils
{
    /// <summary>
    /// Depth-first search of the descendants of parent for the first one with that name; null when
    /// none has it.
    /// </summary>
    public static Transform FindRecursivelyByName(this Transform parent, string name)
    {
        foreach (Transform child in parent)
        {
            if (child.name == name)
                return child;

            var found = child.FindRecursivelyByName(name);
            if (found != null)
                return found;
        }
        return null;
    }

    /// <summary>
    /// A sprite of the whole texture, pivot at its centre.
    /// </summary>
    public static Sprite CreateSpriteFromTexture(Texture2D texture)
    {
        return Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }

    /// <summary>
    /// True on the frame a touch or a click starts.
    /// </summary>
    public static bool IsTapping()
    {
        if (Input.touchCount > 0)
            return Input.GetTouch(0).phase == TouchPhase.Began;
        return Input.GetMouseButtonDown(0);
    }
}
