// Stand-in for the Unity engine: Camera with an orthographic mapping between screen, viewport and world. Nothing is rendered. Not the real engine (see README.md).
namespace UnityEngine
{
    /// <summary>
    /// Always orthographic: the view is 2 * orthographicSize world units high and
    /// aspect (Screen.width / Screen.height) times that wide, centred on the camera's position and
    /// turned by its rotation. Screen z (and viewport z) is the distance along the camera's forward.
    /// </summary>
    public sealed class Camera : Behaviour
    {
        [SerializeField] private float m_OrthographicSize = 5f;

        /// <summary>The first active, enabled camera tagged "MainCamera", or null.</summary>
        public static Camera main
        {
            get
            {
                foreach (var c in FindObjectsOfType<Camera>())
                    if (c.enabled && c.CompareTag("MainCamera")) return c;
                return null;
            }
        }

        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        public float aspect
        {
            get { return Screen.height > 0 ? (float)Screen.width / Screen.height : 1f; }
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            var local = new Vector3((position.x * 2f - 1f) * m_OrthographicSize * aspect,
                (position.y * 2f - 1f) * m_OrthographicSize, position.z);
            return transform.position + transform.rotation * local;
        }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            var halfH = m_OrthographicSize;
            var halfW = m_OrthographicSize * aspect;
            return new Vector3(halfW == 0f ? 0.5f : (local.x / halfW + 1f) * 0.5f,
                halfH == 0f ? 0.5f : (local.y / halfH + 1f) * 0.5f, local.z);
        }

        public Vector3 ScreenToViewportPoint(Vector3 position)
        {
            return new Vector3(Screen.width == 0 ? 0f : position.x / Screen.width,
                Screen.height == 0 ? 0f : position.y / Screen.height, position.z);
        }

        private static Vector3 ViewportToScreenPoint(Vector3 position)
        {
            return new Vector3(position.x * Screen.width, position.y * Screen.height, position.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(ScreenToViewportPoint(position));
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return ViewportToScreenPoint(WorldToViewportPoint(position));
        }

        /// <summary>A ray from the screen point on the camera's plane, along the camera's forward.</summary>
        public Ray ScreenPointToRay(Vector3 position)
        {
            return new Ray(ScreenToWorldPoint(new Vector3(position.x, position.y, 0f)), transform.rotation * Vector3.forward);
        }
    }
}
