using TouchScript.Hit;
using TouchScript.Layers;
using UnityEngine;

namespace TouchScript.Utils
{
    /// <summary>
    /// Helper methods to use with touches.
    /// </summary>
    public static class TouchUtils
    {
        /// <summary>
        /// Determines whether touch is on target specified.
        /// </summary>
        /// <param name="touch">Touch.</param>
        /// <param name="target">Target.</param>
        /// <returns>
        /// <c>true</c> if the touch is over target; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsTouchOnTarget(TouchPoint touch, Transform target)
        {
            // A null touch, layer or target gives false.
            if (touch == null || touch.Layer == null || target == null) return false;

            TouchHit hit;
            // Only a full Hit counts; any other layer result means not on target.
            if (touch.Layer.Hit(touch.Position, out hit) == TouchLayer.LayerHitResult.Hit)
            {
                // Hitting any descendant of target also counts as on target.
                if (target == hit.Transform || hit.Transform.IsChildOf(target)) return true;
            }

            return false;
        }

        /// <summary>
        /// Determines whether touch is over its target.
        /// </summary>
        /// <param name="touch">The touch.</param>
        /// <returns>
        /// <c>true</c> if the touch is over its target; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsTouchOnTarget(TouchPoint touch)
        {
            if (touch == null) return false;
            // Checks against the touch's own Target; a null Target gives false.
            return IsTouchOnTarget(touch, touch.Target);
        }
    }
}
