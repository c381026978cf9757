// Stand-in for the Unity engine: Resources (registered assets, files under <build output>/Resources, blank art placeholders) and the async operations. Not the real engine (see README.md).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        Action<AsyncOperation> m_Completed;
        bool m_IsDone;

        public bool isDone
        {
            get { return m_IsDone; }
        }

        public float progress { get; internal set; }
        /// <summary>
        /// priority is stored but nothing here reads it. In Unity it sets the order in which
        /// pending async operations run.
        /// </summary>
        public int priority { get; set; }
        public virtual bool allowSceneActivation { get; set; } = true;

        public event Action<AsyncOperation> completed
        {
            add
            {
                if (m_IsDone) value(this);
                else m_Completed += value;
            }
            remove { m_Completed -= value; }
        }

        internal void Complete()
        {
            if (m_IsDone) return;
            m_IsDone = true;
            progress = 1f;
            Action<AsyncOperation> c = m_Completed;
            m_Completed = null;
            if (c != null) c(this);
        }

        internal static AsyncOperation Done()
        {
            AsyncOperation op = new AsyncOperation();
            op.Complete();
            return op;
        }
    }

    public class ResourceRequest : AsyncOperation
    {
        public Object asset { get; internal set; }
    }

    // Load order: an asset registered for the path, then a file under <build output>/Resources/ (as a
    // TextAsset), then a blank placeholder for art types, else null. A GameObject registered here
    // becomes a prefab: it leaves the scene (no messages, not found by Find) and Instantiate copies it.
    public static class Resources
    {
        static readonly Dictionary<string, List<Object>> s_Registered = new Dictionary<string, List<Object>>();
        static readonly Dictionary<string, Object> s_Cache = new Dictionary<string, Object>();

        static string Key(string path)
        {
            path = (path ?? "").Replace('\\', '/').Trim('/');
            return path.ToLowerInvariant();
        }

        public static void Register(string path, Object asset)
        {
            string key = Key(path);
            List<Object> list;
            if (!s_Registered.TryGetValue(key, out list)) s_Registered[key] = list = new List<Object>();
            list.Insert(0, asset);
            GameObject go = asset as GameObject;
            if (go == null && asset is Component) go = ((Component)asset).gameObject;
            if (go != null) Engine.MakeAsset(go);
        }

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            string key = Key(path);
            List<Object> list;
            if (s_Registered.TryGetValue(key, out list))
            {
                foreach (Object o in list)
                {
                    if (o == null) continue;
                    if (systemTypeInstance.IsInstanceOfType(o)) return o;
                    GameObject go = o as GameObject;
                    if (go != null && typeof(Component).IsAssignableFrom(systemTypeInstance))
                    {
                        Component c = go.GetComponent(systemTypeInstance);
                        if (c != null) return c;
                    }
                    Component comp = o as Component;
                    if (comp != null && systemTypeInstance == typeof(GameObject)) return comp.gameObject;
                }
            }
            string cacheKey = key + "|" + systemTypeInstance.FullName;
            Object cached;
            if (s_Cache.TryGetValue(cacheKey, out cached) && cached != null) return cached;
            Object made = null;
            if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) made = LoadFile(path);
            // Unity returns null for a path with no asset. Here the art types still get a blank
            // object, so a wrong path for a sprite, texture, sound, material, font, mesh or engine
            // component does not come back as missing.
            if (made == null) made = Placeholder(path, systemTypeInstance);
            if (made != null) s_Cache[cacheKey] = made;
            return made;
        }

        static Object LoadFile(string path)
        {
            // Any file other than .meta is read as a TextAsset here. Unity makes text assets only
            // from its known text and binary extensions and imports other files as their own asset
            // types.
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", (path ?? "").Replace('\\', '/').Trim('/'));
            string dir = Path.GetDirectoryName(full);
            string file = Path.GetFileName(full);
            if (!Directory.Exists(dir)) return null;
            foreach (string f in Directory.GetFiles(dir))
            {
                if (f.EndsWith(".meta", StringComparison.OrdinalIgnoreCase)) continue;
                if (!string.Equals(Path.GetFileNameWithoutExtension(f), file, StringComparison.OrdinalIgnoreCase)) continue;
                TextAsset t = new TextAsset(File.ReadAllBytes(f));
                t.name = file;
                return t;
            }
            return null;
        }

        static Object Placeholder(string path, Type type)
        {
            string n = Path.GetFileName((path ?? "").TrimEnd('/'));
            Object o = null;
            if (type == typeof(Sprite))
            {
                Texture2D tex = new Texture2D(64, 64);
                tex.name = n;
                o = Sprite.Create(tex, new Rect(0f, 0f, 64f, 64f), new Vector2(0.5f, 0.5f));
            }
            else if (type == typeof(Texture2D) || type == typeof(Texture)) o = new Texture2D(64, 64);
            else if (type == typeof(AudioClip)) o = AudioClip.Create(n, 0, 1, 44100, false);
            else if (type == typeof(Material)) o = new Material(Shader.Find("Default"));
            else if (type == typeof(Font)) o = new Font();
            else if (type == typeof(Mesh)) o = new Mesh();
            else if (typeof(Component).IsAssignableFrom(type) && type.Assembly == typeof(Object).Assembly && !type.IsAbstract)
            {
                // Art components (a particle system...): a blank prefab that carries it.
                GameObject go = new GameObject(n);
                Engine.MakeAsset(go);
                return go.AddComponent(type);
            }
            if (o != null) o.name = n;
            return o;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> result = new List<T>();
            string prefix = Key(path);
            foreach (KeyValuePair<string, List<Object>> kv in s_Registered)
            {
                // Only registered assets are searched here. Unity's LoadAll also loads the assets
                // stored in Resources folders.
                if (prefix.Length > 0 && kv.Key != prefix && !kv.Key.StartsWith(prefix + "/")) continue;
                foreach (Object o in kv.Value)
                    if (o is T) result.Add((T)o);
            }
            return result.ToArray();
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return LoadAsync(path, typeof(Object));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest r = new ResourceRequest();
            r.asset = Load(path, type);
            // The request is finished before it is returned here. Unity completes async loads at a
            // later frame.
            r.Complete();
            return r;
        }

        /// <summary>
        /// Does nothing here, so Load keeps returning registered and cached objects. Unity frees
        /// the asset's loaded data.
        /// </summary>
        public static void UnloadAsset(Object assetToUnload) { }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Nothing is unloaded here and the cache is kept. Unity frees unreferenced assets over
            // later frames.
            return AsyncOperation.Done();
        }

        internal static void Reset()
        {
            foreach (List<Object> list in s_Registered.Values)
                foreach (Object o in list)
                {
                    GameObject go = o as GameObject;
                    if (go == null && o is Component) go = ((Component)o).gameObject;
                    if (go != null && !go.m_Destroyed) Engine.DestroyNow(go);
                }
            s_Registered.Clear();
            s_Cache.Clear();
        }
    }
}
