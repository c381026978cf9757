// Stand-in for the Unity engine: Input (mouse, touches, keys, sensors) holding values that the host and tests set. Not the real engine (see README.md).
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4
    }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 rawPosition { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public int tapCount { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode
    {
        None = 0,
        Backspace = 8,
        Tab = 9,
        Return = 13,
        Escape = 27,
        Space = 32,
        UpArrow = 273,
        DownArrow = 274,
        RightArrow = 275,
        LeftArrow = 276,
        Mouse0 = 323,
        Mouse1 = 324,
        Mouse2 = 325
    }

    public class Gyroscope
    {
        public bool enabled { get; set; }
        public Vector3 rotationRate { get; set; }
        public Vector3 rotationRateUnbiased { get; set; }
        public Vector3 gravity { get; set; }
        public Vector3 userAcceleration { get; set; }
        public Quaternion attitude { get; set; } = Quaternion.identity;
    }

    // Presses and releases set between two frames show as Down/Up during the next frame.
    // Touches: a Began or Moved touch becomes Stationary after a frame, an Ended or Canceled one goes.
    public static class Input
    {
        static readonly HashSet<int> s_Buttons = new HashSet<int>();
        static readonly HashSet<int> s_PendingDown = new HashSet<int>();
        static readonly HashSet<int> s_PendingUp = new HashSet<int>();
        static readonly HashSet<int> s_Down = new HashSet<int>();
        static readonly HashSet<int> s_Up = new HashSet<int>();
        static readonly HashSet<KeyCode> s_Keys = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_PendingKeyDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_PendingKeyUp = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_KeyDown = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> s_KeyUp = new HashSet<KeyCode>();
        static readonly Dictionary<string, float> s_Axes = new Dictionary<string, float>();
        static List<Touch> s_Touches = new List<Touch>();

        public static Vector3 mousePosition { get; set; }
        public static Vector2 mouseScrollDelta { get; set; }
        public static Vector3 acceleration { get; set; }
        public static Gyroscope gyro { get; private set; } = new Gyroscope();
        public static bool multiTouchEnabled { get; set; } = true;
        public static bool touchSupported { get; set; } = true;
        public static bool anyKey { get { return s_Keys.Count > 0 || s_Buttons.Count > 0; } }
        public static bool anyKeyDown { get { return s_KeyDown.Count > 0 || s_Down.Count > 0; } }

        // ---- setters for the host and tests ----

        public static void SetMouseButton(int button, bool down)
        {
            if (down && s_Buttons.Add(button)) s_PendingDown.Add(button);
            if (!down && s_Buttons.Remove(button)) s_PendingUp.Add(button);
        }

        public static void SetKey(KeyCode key, bool down)
        {
            if (down && s_Keys.Add(key)) s_PendingKeyDown.Add(key);
            if (!down && s_Keys.Remove(key)) s_PendingKeyUp.Add(key);
        }

        public static void SetAxis(string axisName, float value)
        {
            s_Axes[axisName] = value;
        }

        public static void SetTouches(params Touch[] touches)
        {
            s_Touches = new List<Touch>(touches ?? new Touch[0]);
        }

        // ---- reads ----

        public static bool GetMouseButton(int button) { return s_Buttons.Contains(button); }
        public static bool GetMouseButtonDown(int button) { return s_Down.Contains(button); }
        public static bool GetMouseButtonUp(int button) { return s_Up.Contains(button); }
        public static bool GetKey(KeyCode key) { return s_Keys.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return s_KeyDown.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return s_KeyUp.Contains(key); }

        /// <summary>
        /// An axis name that was never set gives 0 in this stub. Unity throws an ArgumentException
        /// for an axis that is not set up in its Input Manager.
        /// </summary>
        public static float GetAxis(string axisName)
        {
            float v;
            return s_Axes.TryGetValue(axisName, out v) ? v : 0f;
        }

        /// <summary>
        /// This gives the same stored value as GetAxis. In Unity, GetAxis applies smoothing and
        /// GetAxisRaw does not, so the two can differ there.
        /// </summary>
        public static float GetAxisRaw(string axisName) { return GetAxis(axisName); }

        public static int touchCount { get { return s_Touches.Count; } }

        public static Touch[] touches { get { return s_Touches.ToArray(); } }

        public static Touch GetTouch(int index)
        {
            return s_Touches[index];
        }

        // ---- frame ----

        internal static void BeginFrame()
        {
            s_Down.Clear(); s_Down.UnionWith(s_PendingDown); s_PendingDown.Clear();
            s_Up.Clear(); s_Up.UnionWith(s_PendingUp); s_PendingUp.Clear();
            s_KeyDown.Clear(); s_KeyDown.UnionWith(s_PendingKeyDown); s_PendingKeyDown.Clear();
            s_KeyUp.Clear(); s_KeyUp.UnionWith(s_PendingKeyUp); s_PendingKeyUp.Clear();
        }

        internal static void EndFrame()
        {
            s_Down.Clear();
            s_Up.Clear();
            s_KeyDown.Clear();
            s_KeyUp.Clear();
            List<Touch> next = new List<Touch>();
            foreach (Touch t in s_Touches)
            {
                if (t.phase == TouchPhase.Ended || t.phase == TouchPhase.Canceled) continue;
                Touch n = t;
                n.phase = TouchPhase.Stationary;
                n.deltaPosition = Vector2.zero;
                next.Add(n);
            }
            s_Touches = next;
        }

        internal static void Reset()
        {
            s_Buttons.Clear(); s_PendingDown.Clear(); s_PendingUp.Clear(); s_Down.Clear(); s_Up.Clear();
            s_Keys.Clear(); s_PendingKeyDown.Clear(); s_PendingKeyUp.Clear(); s_KeyDown.Clear(); s_KeyUp.Clear();
            s_Axes.Clear();
            s_Touches = new List<Touch>();
            mousePosition = Vector3.zero;
            mouseScrollDelta = Vector2.zero;
            acceleration = Vector3.zero;
            gyro = new Gyroscope();
            multiTouchEnabled = true;
        }
    }
}
