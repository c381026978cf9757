using UnityEngine;

public static class RectTransformExtensions
{
    /// <summary>
    /// Moves the pivot and shifts the position by the same amount, so the rect stays where it is on
    /// screen and only the point it turns and scales around changes.
    /// </summary>
    public static void SetPivot(this RectTransform rectTransform, Vector2 pivot)
    {
        Vector2 size = rectTransform.rect.size;
        Vector3 scale = rectTransform.localScale;
        Vector2 deltaPivot = rectTransform.pivot - pivot;
        Vector3 deltaPosition = new Vector3(deltaPivot.x * size.x * scale.x, deltaPivot.y * size.y * scale.y);
        Vector3 position = rectTransform.localPosition;
        rectTransform.pivot = pivot;
        rectTransform.localPosition = position - deltaPosition;
    }
}
