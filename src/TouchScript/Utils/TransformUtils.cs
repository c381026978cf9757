/*
 * Converts a world-space position, direction or vector into the space of a transform's parent,
 * returning the input unchanged when there is no parent. The vector variant recurses up the parent
 * chain first, then undoes each parent's local rotation and scale in turn.
 */
using UnityEngine;

namespace TouchScript.Utils
{
    /// <exclude />
    internal static class TransformUtils
    {
        /// <summary>
        /// http://answers.unity3d.com/questions/361275/cant-convert-world-space-to-local-space.html
        /// </summary>
        public static Vector3 GlobalToLocalPosition(Transform transform, Vector3 @global)
        {
            var parent = transform.parent;
            if (parent == null) return @global;
            return parent.InverseTransformPoint(@global);
        }

        public static Vector3 GlobalToLocalDirection(Transform transform, Vector3 @global)
        {
            var parent = transform.parent;
            if (parent == null) return @global;
            return parent.InverseTransformDirection(@global);
        }

        public static Vector3 GlobalToLocalVector(Transform transform, Vector3 @global)
        {
            var parent = transform.parent;
            if (parent == null) return @global;
            
            var parentScale = parent.localScale;
            var res = GlobalToLocalVector(parent, @global);
            res = Quaternion.Inverse(parent.localRotation) * res;
            // A near-zero scale axis yields 0 instead of dividing; e.g. with identity rotation and
            // scale (2,0,1), (4,5,6) becomes (2,0,6).
            res.x = Mathf.Approximately(parentScale.x, 0) ? 0 : res.x/parentScale.x;
            res.y = Mathf.Approximately(parentScale.y, 0) ? 0 : res.y/parentScale.y;
            res.z = Mathf.Approximately(parentScale.z, 0) ? 0 : res.z/parentScale.z;
            return res;
        }
    }
}
