// Stand-in for the Unity engine: Instantiate's copy of objects, their children and components with their serialized fields. Not the real engine (see README.md).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    // Copies the fields Unity would serialize: for the project's types, public or [SerializeField] fields
    // of serializable types; for the stand-in's own types, every field but delegates and engine state.
    // References to objects inside the copied hierarchy point to their copies, also in arrays and lists.
    internal sealed class Cloner
    {
        static readonly Assembly s_Engine = typeof(Object).Assembly;
        static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();

        readonly Dictionary<object, object> m_Map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);

        internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed)
                throw new ArgumentException("The Object you want to instantiate is null.");
            Cloner cloner = new Cloner();
            GameObject srcRoot = original as GameObject;
            if (srcRoot == null && original is Component) srcRoot = ((Component)original).m_GameObject;
            if (srcRoot == null) return cloner.CloneAsset(original);

            List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
            GameObject dstRoot = cloner.CloneTree(srcRoot, null, pairs);
            dstRoot.name = srcRoot.name + "(Clone)";
            foreach (KeyValuePair<Component, Component> p in pairs)
            {
                ISerializationCallbackReceiver r = p.Key as ISerializationCallbackReceiver;
                if (r != null) r.OnBeforeSerialize();
                cloner.CopyFields(p.Key, p.Value);
                r = p.Value as ISerializationCallbackReceiver;
                if (r != null) r.OnAfterDeserialize();
            }

            Transform t = dstRoot.m_Transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
                t.CopyLocalFrom(srcRoot.m_Transform);
            }
            if (worldSpace)
            {
                t.position = srcRoot.m_Transform.position;
                t.rotation = srcRoot.m_Transform.rotation;
            }
            if (position.HasValue) t.position = position.Value;
            if (rotation.HasValue) t.rotation = rotation.Value;

            Engine.Adopt(dstRoot);
            return (Object)cloner.m_Map[original];
        }

        GameObject CloneTree(GameObject src, Transform dstParent, List<KeyValuePair<Component, Component>> pairs)
        {
            GameObject dst = new GameObject(src.name, src.m_Transform is RectTransform, false);
            dst.tag = src.tag;
            dst.layer = src.layer;
            dst.isStatic = src.isStatic;
            dst.hideFlags = src.hideFlags;
            dst.m_ActiveSelf = src.m_ActiveSelf;
            m_Map[src] = dst;
            m_Map[src.m_Transform] = dst.m_Transform;
            if (dstParent != null)
            {
                dst.m_Transform.m_Parent = dstParent;
                dstParent.m_Children.Add(dst.m_Transform);
            }
            dst.m_Transform.CopyLocalFrom(src.m_Transform);
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = (Component)New(c.GetType());
                copy.m_GameObject = dst;
                dst.m_Components.Add(copy);
                m_Map[c] = copy;
                pairs.Add(new KeyValuePair<Component, Component>(c, copy));
            }
            foreach (Transform child in src.m_Transform.m_Children)
                if (!child.m_Destroyed) CloneTree(child.m_GameObject, dst.m_Transform, pairs);
            return dst;
        }

        Object CloneAsset(Object original)
        {
            Object copy = (Object)New(original.GetType());
            m_Map[original] = copy;
            ISerializationCallbackReceiver r = original as ISerializationCallbackReceiver;
            if (r != null) r.OnBeforeSerialize();
            CopyFields(original, copy);
            r = copy as ISerializationCallbackReceiver;
            if (r != null) r.OnAfterDeserialize();
            copy.name = original.name + "(Clone)";
            copy.hideFlags = original.hideFlags;
            ScriptableObject so = copy as ScriptableObject;
            if (so != null)
            {
                Engine.CallScriptableMessage(so, "Awake");
                Engine.CallScriptableMessage(so, "OnEnable");
            }
            return copy;
        }

        static object New(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                object o = RuntimeHelpers.GetUninitializedObject(type);
                if (o is Object)
                    typeof(Object).GetField("m_InstanceId", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, NextId());
                return o;
            }
        }

        static int s_FallbackId = int.MaxValue / 2;

        static int NextId()
        {
            return System.Threading.Interlocked.Increment(ref s_FallbackId);
        }

        static bool IsEngineState(FieldInfo f)
        {
            Type d = f.DeclaringType;
            return d == typeof(Object) || d == typeof(Component) || d == typeof(MonoBehaviour)
                || d == typeof(Transform) || d == typeof(RectTransform) || d == typeof(GameObject);
        }

        static FieldInfo[] FieldsOf(Type type)
        {
            FieldInfo[] result;
            if (s_Fields.TryGetValue(type, out result)) return result;
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (IsEngineState(f) || f.IsLiteral) continue;
                    if (IsDelegateLike(f.FieldType)) continue;
                    if (t.Assembly == s_Engine)
                    {
                        if (IsSkippedCollection(f.FieldType)) continue;
                    }
                    else
                    {
                        if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                        if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                        if (!IsSerializable(f.FieldType)) continue;
                    }
                    list.Add(f);
                }
            }
            result = list.ToArray();
            s_Fields[type] = result;
            return result;
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        static bool IsDelegateLike(Type t)
        {
            if (typeof(Delegate).IsAssignableFrom(t)) return true;
            Type e = ElementType(t);
            return e != null && typeof(Delegate).IsAssignableFrom(e);
        }

        static bool IsSkippedCollection(Type t)
        {
            if (t.IsArray || ElementType(t) != null) return false;
            return t.Namespace != null && t.Namespace.StartsWith("System.Collections");
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal)) return true;
            if (typeof(Object).IsAssignableFrom(t)) return true;
            if (typeof(Delegate).IsAssignableFrom(t)) return false;
            Type e = ElementType(t);
            if (e != null) return ElementType(e) == null && IsSerializable(e);
            if (t.Assembly == s_Engine) return true;
            if (t.Namespace != null && t.Namespace.StartsWith("System")) return false;
            if (t.IsInterface || t.IsAbstract) return false;
            return t.IsDefined(typeof(SerializableAttribute), false);
        }

        void CopyFields(object src, object dst)
        {
            foreach (FieldInfo f in FieldsOf(src.GetType()))
                f.SetValue(dst, CopyValue(f.GetValue(src)));
        }

        object CopyValue(object v)
        {
            // A null field stays null in this stub. Unity's serializer cannot hold null for a
            // serializable class, list or array, so after Instantiate such a field holds a new
            // object or an empty collection.
            if (v == null) return null;
            Object o = v as Object;
            if (!ReferenceEquals(o, null))
            {
                object mapped;
                return m_Map.TryGetValue(o, out mapped) ? mapped : o;
            }
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string || v is decimal) return v;
            if (v is Delegate) return null;
            if (t.IsValueType)
            {
                if (t.Assembly == s_Engine && IsPlain(t)) return v;
                object boxed = RuntimeHelpers.GetObjectValue(v);
                object copy = Activator.CreateInstance(t);
                CopyFields(boxed, copy);
                return copy;
            }
            object done;
            // In this stub, an object reached twice maps to one copy, so shared references and
            // cycles survive the clone. Unity serializes plain classes by value, so two fields
            // sharing one instance end up with separate instances in the clone.
            if (m_Map.TryGetValue(v, out done)) return done;
            Array arr = v as Array;
            if (arr != null)
            {
                // Arrays with more than one dimension are shallow-copied in this stub. Unity does
                // not serialize them at all.
                if (arr.Rank != 1) return arr.Clone();
                Array na = Array.CreateInstance(t.GetElementType(), arr.Length);
                m_Map[v] = na;
                for (int i = 0; i < arr.Length; i++) na.SetValue(CopyValue(arr.GetValue(i)), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                IList src = (IList)v;
                IList nl = (IList)Activator.CreateInstance(t, src.Count);
                m_Map[v] = nl;
                foreach (object item in src) nl.Add(CopyValue(item));
                return nl;
            }
            if (t.Assembly != s_Engine && !IsSerializable(t)) return v;
            object nc = New(t);
            m_Map[v] = nc;
            CopyFields(v, nc);
            return nc;
        }

        static readonly Dictionary<Type, bool> s_Plain = new Dictionary<Type, bool>();

        // A struct of numbers only (Vector3, Color...): copied as it is.
        static bool IsPlain(Type t)
        {
            bool plain;
            if (s_Plain.TryGetValue(t, out plain)) return plain;
            plain = true;
            foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                if (!f.FieldType.IsPrimitive && !f.FieldType.IsEnum) { plain = false; break; }
            s_Plain[t] = plain;
            return plain;
        }
    }
}
