// Stand-in for the Unity engine: SceneManager. A scene switch only sets the active scene name and destroys what is not kept; no scene content is built. Not the real engine (see README.md).
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public struct Scene
    {
        readonly string m_Name;

        internal Scene(string name)
        {
            m_Name = name;
        }

        public string name { get { return m_Name ?? ""; } }
        public int buildIndex { get { return -1; } }
        public bool isLoaded { get { return m_Name != null; } }
        public bool IsValid() { return m_Name != null; }

        public static bool operator ==(Scene a, Scene b) { return a.m_Name == b.m_Name; }
        public static bool operator !=(Scene a, Scene b) { return a.m_Name != b.m_Name; }
        public override bool Equals(object other) { return other is Scene && (Scene)other == this; }
        public override int GetHashCode() { return m_Name == null ? 0 : m_Name.GetHashCode(); }
    }

    // Loads run one after the other. An operation reaches progress 0.9 the frame after it is asked
    // for; it switches the scene at a later frame's start once allowSceneActivation is true, and
    // is then done.
    public static class SceneManager
    {
        sealed class SceneLoad
        {
            public string Name;
            public LoadSceneMode Mode;
            public AsyncOperation Op;
        }

        static readonly List<SceneLoad> s_Queue = new List<SceneLoad>();
        static string s_Active = "";

        internal static Scene DontDestroyScene { get { return new Scene("DontDestroyOnLoad"); } }

        public static int sceneCount { get { return 1; } }

        public static Scene GetActiveScene()
        {
            return new Scene(s_Active);
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        // Like Unity, the switch happens at the next frame, not during the call.
        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            SceneLoad l = Enqueue(sceneName, mode);
            l.Op.progress = 0.9f;
        }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            return Enqueue(sceneName, mode).Op;
        }

        static SceneLoad Enqueue(string name, LoadSceneMode mode)
        {
            SceneLoad l = new SceneLoad { Name = name, Mode = mode, Op = new AsyncOperation() };
            s_Queue.Add(l);
            return l;
        }

        // At the start of each frame.
        internal static void Tick()
        {
            if (s_Queue.Count == 0) return;
            SceneLoad l = s_Queue[0];
            if (l.Op.progress < 0.9f)
            {
                l.Op.progress = 0.9f;
                return;
            }
            if (!l.Op.allowSceneActivation) return;
            s_Queue.RemoveAt(0);
            if (l.Mode == LoadSceneMode.Single)
            {
                Engine.DestroySceneObjects();
                s_Active = l.Name;
                Time.LevelLoaded();
            }
            Debug.Log("[SceneManager] scene " + l.Name + " loaded");
            l.Op.Complete();
        }

        internal static void Reset()
        {
            s_Queue.Clear();
            s_Active = "";
        }
    }
}
