// Stand-in for the Unity engine: the object registry, the script messages (Awake, OnEnable, Start...) and the destroys. Not the real engine (see README.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps lists of every GameObject and MonoBehaviour and sends script messages by reflection.
    /// Each lookup is cached per type, name and parameter limit, and takes the overload with the
    /// fewest parameters from the nearest type, below MonoBehaviour, that declares the name. Awake
    /// and OnEnable come when a script is added or its hierarchy is activated, and Start and the
    /// update messages come from the frame driver. Destroys are queued until the frame ends, when
    /// OnDisable, OnDestroy, coroutine stops and Invoke cancels run before objects are marked
    /// destroyed. Prefab assets stay out of the scene and get no messages.
    /// </summary>
    internal static class Engine
    {
        static readonly List<GameObject> s_GameObjects = new List<GameObject>();
        static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        static readonly List<Object> s_DestroyNow = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> s_DestroyLater = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> s_Methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static bool s_Silent;

        // ---- registry ----

        internal static void Register(GameObject go)
        {
            s_GameObjects.Add(go);
        }

        internal static bool IsAsset(GameObject go)
        {
            return go.transform.root.m_GameObject.m_IsAsset;
        }

        internal static List<GameObject> LiveGameObjects()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in s_GameObjects)
                if (!go.m_Destroyed && !IsAsset(go)) list.Add(go);
            return list;
        }

        internal static IEnumerable<Object> FindLive(Type type)
        {
            foreach (GameObject go in LiveGameObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) { yield return go; continue; }
                foreach (Component c in go.m_Components.ToArray())
                    if (!c.m_Destroyed && type.IsInstanceOfType(c)) yield return c;
            }
        }

        internal static List<GameObject> Roots()
        {
            List<GameObject> list = new List<GameObject>();
            foreach (GameObject go in s_GameObjects)
                if (!go.m_Destroyed && go.transform.m_Parent == null) list.Add(go);
            return list;
        }

        // Makes a registered object and its children a prefab: out of the scene, no messages.
        internal static void MakeAsset(GameObject go)
        {
            go.m_IsAsset = true;
        }

        // ---- messages ----

        static MethodInfo FindMethod(Type type, string name, int maxParams)
        {
            var key = (type, name, maxParams);
            MethodInfo found;
            if (s_Methods.TryGetValue(key, out found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(ScriptableObject) && t != typeof(Object); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    int n = m.GetParameters().Length;
                    if (n > maxParams) continue;
                    if (found == null || n < found.GetParameters().Length) found = m;
                }
                if (found != null) break;
            }
            s_Methods[key] = found;
            return found;
        }

        static object Invoke(Object target, MethodInfo m, object value)
        {
            try
            {
                object[] args = m.GetParameters().Length == 0 ? null : new[] { value };
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                if (!s_Silent) Debug.LogException(e.InnerException ?? e, target);
            }
            catch (Exception e)
            {
                if (!s_Silent) Debug.LogException(e, target);
            }
            return null;
        }

        // Calls a script message if the behaviour has it; Start may be a coroutine.
        internal static void CallMessage(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 0);
            if (m == null) return;
            object r = Invoke(mb, m, null);
            IEnumerator routine = r as IEnumerator;
            if (routine != null && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
                Coroutines.Start(mb, routine, null);
        }

        internal static void CallScriptableMessage(ScriptableObject so, string name)
        {
            MethodInfo m = FindMethod(so.GetType(), name, 0);
            if (m != null) Invoke(so, m, null);
        }

        // For Invoke and StartCoroutine(string): logs when the method does not exist.
        internal static object CallMethod(MonoBehaviour mb, string name, object value, bool withValue)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, withValue ? 1 : 0);
            if (m == null)
            {
                Debug.LogError("Trying to Invoke method: " + mb.GetType().Name + "." + name + " couldn't be called.");
                return null;
            }
            return Invoke(mb, m, value);
        }

        internal static bool SendMessageTo(MonoBehaviour mb, string name, object value)
        {
            MethodInfo m = FindMethod(mb.GetType(), name, 1);
            if (m == null) return false;
            Invoke(mb, m, value);
            return true;
        }

        // ---- life cycle ----

        internal static void ComponentAdded(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null) return;
            s_Behaviours.Add(mb);
            GameObject go = c.m_GameObject;
            if (IsAsset(go) || !go.activeInHierarchy) return;
            Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                CallMessage(mb, "Awake");
            }
            if (mb.m_Enabled && !mb.m_OnEnableCalled && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_OnEnableCalled = true;
                CallMessage(mb, "OnEnable");
            }
        }

        static void Disable(MonoBehaviour mb)
        {
            if (!mb.m_OnEnableCalled) return;
            mb.m_OnEnableCalled = false;
            CallMessage(mb, "OnDisable");
        }

        static void Subtree(GameObject go, List<GameObject> into, bool activeOnly)
        {
            into.Add(go);
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_Destroyed) continue;
                if (activeOnly && !child.m_GameObject.m_ActiveSelf) continue;
                Subtree(child.m_GameObject, into, activeOnly);
            }
        }

        internal static void HierarchyActivationChanged(GameObject go, bool nowActive)
        {
            if (IsAsset(go)) return;
            List<GameObject> all = new List<GameObject>();
            Subtree(go, all, true);
            foreach (GameObject g in all)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb == null || mb.m_Destroyed) continue;
                    if (g.activeInHierarchy != nowActive) break;
                    if (nowActive) Wake(mb);
                    else
                    {
                        Disable(mb);
                        Coroutines.StopAll(mb);
                    }
                }
            }
        }

        internal static void EnabledChanged(Behaviour b)
        {
            MonoBehaviour mb = b as MonoBehaviour;
            if (mb == null || mb.m_GameObject == null || IsAsset(mb.m_GameObject) || !mb.m_GameObject.activeInHierarchy) return;
            if (mb.m_Enabled) Wake(mb);
            else Disable(mb);
        }

        // Instantiate: registers a copied hierarchy and wakes it if it is active.
        internal static void Adopt(GameObject root)
        {
            List<GameObject> all = new List<GameObject>();
            Subtree(root, all, false);
            foreach (GameObject g in all)
            {
                Register(g);
                foreach (Component c in g.m_Components)
                    if (c is MonoBehaviour) s_Behaviours.Add((MonoBehaviour)c);
            }
            if (root.activeInHierarchy) HierarchyActivationChanged(root, true);
        }

        // ---- frame phases ----

        internal static List<MonoBehaviour> RunningBehaviours()
        {
            s_Behaviours.RemoveAll(b => b.m_Destroyed);
            return new List<MonoBehaviour>(s_Behaviours);
        }

        internal static void RunStarts()
        {
            foreach (MonoBehaviour mb in RunningBehaviours())
            {
                if (mb.m_Started || mb.m_Destroyed || !mb.isActiveAndEnabled || IsAsset(mb.m_GameObject)) continue;
                mb.m_Started = true;
                CallMessage(mb, "Start");
            }
        }

        internal static void RunMessage(string name)
        {
            foreach (MonoBehaviour mb in RunningBehaviours())
            {
                if (!mb.m_Started || mb.m_Destroyed || !mb.isActiveAndEnabled || IsAsset(mb.m_GameObject)) continue;
                CallMessage(mb, name);
            }
        }

        // ---- destroy ----

        internal static void QueueDestroy(Object obj, float t)
        {
            if (t <= 0f) s_DestroyNow.Add(obj);
            else s_DestroyLater.Add(new KeyValuePair<Object, double>(obj, Time.s_Time + t));
        }

        internal static void RunDestroys()
        {
            for (int i = 0; i < s_DestroyLater.Count; i++)
            {
                if (s_DestroyLater[i].Value <= Time.s_Time + 1e-6)
                {
                    s_DestroyNow.Add(s_DestroyLater[i].Key);
                    s_DestroyLater.RemoveAt(i--);
                }
            }
            while (s_DestroyNow.Count > 0)
            {
                Object o = s_DestroyNow[0];
                s_DestroyNow.RemoveAt(0);
                DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            GameObject go = obj as GameObject;
            if (go != null)
            {
                DestroyGameObject(go);
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                if (c is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + c.m_GameObject.name + "'.");
                    return;
                }
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    Disable(mb);
                    if (mb.m_Awoken) CallMessage(mb, "OnDestroy");
                    Coroutines.StopAll(mb);
                    Invokes.Cancel(mb, null);
                }
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
                return;
            }
            ScriptableObject so = obj as ScriptableObject;
            if (so != null)
            {
                CallScriptableMessage(so, "OnDisable");
                CallScriptableMessage(so, "OnDestroy");
            }
            obj.m_Destroyed = true;
        }

        static void DestroyGameObject(GameObject go)
        {
            List<GameObject> all = new List<GameObject>();
            Subtree(go, all, false);
            bool asset = IsAsset(go);
            if (!asset)
            {
                foreach (GameObject g in all)
                    foreach (Component c in g.m_Components.ToArray())
                        if (c is MonoBehaviour) Disable((MonoBehaviour)c);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.m_Components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb == null || mb.m_Destroyed) continue;
                        if (mb.m_Awoken) CallMessage(mb, "OnDestroy");
                        Coroutines.StopAll(mb);
                        Invokes.Cancel(mb, null);
                    }
                }
            }
            Transform t = go.m_Transform;
            if (t.m_Parent != null) t.m_Parent.m_Children.Remove(t);
            foreach (GameObject g in all)
            {
                g.m_Destroyed = true;
                foreach (Component c in g.m_Components) c.m_Destroyed = true;
                s_GameObjects.Remove(g);
            }
        }

        // A scene switch: everything that is not kept and not a prefab goes.
        internal static void DestroySceneObjects()
        {
            foreach (GameObject go in Roots())
                if (!go.m_Kept && !go.m_IsAsset && !go.m_Destroyed) DestroyNow(go);
        }

        internal static void Reset()
        {
            s_Silent = true;
            try
            {
                foreach (GameObject go in Roots())
                {
                    try { DestroyNow(go); } catch (Exception) { }
                }
            }
            finally
            {
                s_Silent = false;
            }
            foreach (GameObject go in s_GameObjects) go.m_Destroyed = true;
            s_GameObjects.Clear();
            s_Behaviours.Clear();
            s_DestroyNow.Clear();
            s_DestroyLater.Clear();
        }
    }
}
