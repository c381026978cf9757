// Stand-in for the Unity engine: GraphicRaycaster and the layout components. Layout groups hold their settings; they do not move children. Not the real engine (see README.md).
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public abstract class BaseRaycaster : UIBehaviour
    {
    }

    /// <summary>
    /// Finds raycast-target graphics under a screen point: the graphic must be active, have
    /// raycastTarget on, lie under an enabled Canvas whose GameObject has an enabled
    /// GraphicRaycaster, not be under a CanvasGroup that blocks no raycasts, and its rectangle,
    /// mapped to screen pixels (overlay canvases: world units are pixels; other canvases: through
    /// their camera, else the main camera), must contain the point.
    /// </summary>
    [RequireComponent(typeof(Canvas))]
    public class GraphicRaycaster : BaseRaycaster
    {
        private static readonly Vector3[] s_Corners = new Vector3[4];

        internal static bool AnyHit(Vector2 screenPoint)
        {
            foreach (var g in FindObjectsOfType<Graphic>())
            {
                if (!g.enabled || !g.raycastTarget) continue;
                var canvas = g.canvas;
                if (canvas == null || !canvas.enabled) continue;
                var raycaster = canvas.GetComponent<GraphicRaycaster>();
                if (raycaster == null || !raycaster.enabled) continue;
                if (!BlocksRaycasts(g.transform)) continue;
                if (Contains(g.rectTransform, canvas, screenPoint)) return true;
            }
            return false;
        }

        private static bool BlocksRaycasts(Transform t)
        {
            for (; t != null; t = t.parent)
            {
                foreach (var group in t.GetComponents<CanvasGroup>())
                {
                    if (!group.enabled) continue;
                    if (!group.blocksRaycasts) return false;
                    if (group.ignoreParentGroups) return true;
                }
            }
            return true;
        }

        private static bool Contains(RectTransform rt, Canvas canvas, Vector2 screenPoint)
        {
            if (rt == null) return false;
            rt.GetWorldCorners(s_Corners);
            Camera cam = null;
            if (canvas.renderMode != RenderMode.ScreenSpaceOverlay)
                cam = canvas.worldCamera != null ? canvas.worldCamera : Camera.main;
            float xMin = float.MaxValue, yMin = float.MaxValue, xMax = float.MinValue, yMax = float.MinValue;
            for (var i = 0; i < 4; i++)
            {
                var p = cam == null ? s_Corners[i] : cam.WorldToScreenPoint(s_Corners[i]);
                xMin = Mathf.Min(xMin, p.x); xMax = Mathf.Max(xMax, p.x);
                yMin = Mathf.Min(yMin, p.y); yMax = Mathf.Max(yMax, p.y);
            }
            return screenPoint.x >= xMin && screenPoint.x <= xMax && screenPoint.y >= yMin && screenPoint.y <= yMax;
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
    }

    public abstract class HorizontalOrVerticalLayoutGroup : LayoutGroup
    {
        [SerializeField] protected float m_Spacing;

        public float spacing
        {
            get { return m_Spacing; }
            set { m_Spacing = value; }
        }
    }

    public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class VerticalLayoutGroup : HorizontalOrVerticalLayoutGroup
    {
    }

    public class GridLayoutGroup : LayoutGroup
    {
    }

    public static class LayoutRebuilder
    {
        /// <summary>Nothing to do: the stand-in keeps no pending layout.</summary>
        public static void ForceRebuildLayoutImmediate(RectTransform layoutRoot)
        {
        }
    }
}
