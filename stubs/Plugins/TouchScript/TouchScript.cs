// Stand-in for TouchScript (the touch point, its layer and hit, and TapGesture that src/TouchScript does not hold): plain; a layer hits nothing (there is no hit testing here). Not the real library (see README.md).
using UnityEngine;

namespace TouchScript
{
    public class TouchPoint
    {
        public Vector2 Position { get; set; }
        public Transform Target { get; set; }
        public TouchScript.Layers.TouchLayer Layer { get; set; }
    }
}

namespace TouchScript.Hit
{
    public class TouchHit
    {
        public Transform Transform { get; private set; }
    }
}

namespace TouchScript.Layers
{
    public class TouchLayer : MonoBehaviour
    {
        public enum LayerHitResult
        {
            Hit,
            Miss
        }

        /// <summary>No hit testing here: always a miss.</summary>
        public virtual LayerHitResult Hit(Vector2 position, out TouchScript.Hit.TouchHit hit)
        {
            hit = null;
            return LayerHitResult.Miss;
        }
    }
}

namespace TouchScript.Gestures
{
    /// <summary>A tap gesture component; it never recognises a tap here.</summary>
    public class TapGesture : MonoBehaviour
    {
    }
}
