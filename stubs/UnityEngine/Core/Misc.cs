// Stand-in for the Unity engine: JsonUtility, RemoteSettings, UnityEngine.Assertions, UnityEngine.SocialPlatforms and AndroidJavaClass (no Java here: calls are logged and recorded until FrameDriver.Reset; the permission plug-in's grantPermission answers as a device does, "true" to the named object's named method unless a test's own call sets PermissionGranted false). Not the real engine (see README.md).
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    // Like Unity's: fields only (public or [SerializeField]), never properties.
    public static class JsonUtility
    {
        sealed class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                List<MemberInfo> list = new List<MemberInfo>();
                for (Type t = objectType; t != null && t != typeof(object); t = t.BaseType)
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))) list.Add(f);
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = true;
                p.Writable = true;
                return p;
            }
        }

        static readonly JsonSerializerSettings s_Settings = new JsonSerializerSettings { ContractResolver = new FieldsOnly() };

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null) return "";
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, s_Settings);
        }

        public static T FromJson<T>(string json)
        {
            return JsonConvert.DeserializeObject<T>(json, s_Settings);
        }

        public static object FromJson(string json, Type type)
        {
            return JsonConvert.DeserializeObject(json, type, s_Settings);
        }
    }

    // No remote configuration here: every key gives its default.
    public static class RemoteSettings
    {
        public static string GetString(string key, string defaultValue)
        {
            return defaultValue;
        }
    }

    public class AndroidJavaObject : IDisposable
    {
        /// <summary>The static calls made since the last FrameDriver.Reset, in order: "class.method" and the arguments.</summary>
        public static readonly List<KeyValuePair<string, object[]>> StaticCalls = new List<KeyValuePair<string, object[]>>();

        /// <summary>The answer of the permission plug-in's grantPermission: granted unless a test's own call sets it false; true again at FrameDriver.Reset.</summary>
        public static bool PermissionGranted = true;

        static AndroidJavaObject()
        {
            FrameDriver.ResetDone += () => { lock (StaticCalls) StaticCalls.Clear(); PermissionGranted = true; };
        }

        protected readonly string m_ClassName;

        public AndroidJavaObject(string className, params object[] args)
        {
            m_ClassName = className;
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("[AndroidJava] " + m_ClassName + "." + methodName + " (no Java here)");
        }

        public void CallStatic(string methodName, params object[] args)
        {
            Debug.Log("[AndroidJava] " + m_ClassName + "." + methodName + " (no Java here)");
            lock (StaticCalls) StaticCalls.Add(new KeyValuePair<string, object[]>(m_ClassName + "." + methodName, args));
            // The permission plug-in answers by name: the named object's named method gets "true" or "false".
            if (m_ClassName == "com.pelnerix.android.plugin.PermissionGranter" && methodName == "grantPermission")
            {
                GameObject receiver = GameObject.Find((string)args[2]);
                if (receiver == null) Debug.LogError("SendMessage: object " + args[2] + " not found!");
                else receiver.SendMessage((string)args[3], PermissionGranted ? "true" : "false");
            }
        }

        public void Dispose() { }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className) { }
    }
}

namespace UnityEngine.Assertions
{
    public class AssertionException : Exception
    {
        public AssertionException(string message, string userMessage) : base(userMessage == null ? message : message + "\n" + userMessage) { }
    }

    public static class Assert
    {
        public static void IsTrue(bool condition, string message = null)
        {
            if (!condition) throw new AssertionException("Value was False", message);
        }

        public static void IsFalse(bool condition, string message = null)
        {
            if (condition) throw new AssertionException("Value was True", message);
        }

        public static void IsNotNull(object value, string message = null)
        {
            if (value == null || (value is Object && !(Object)value)) throw new AssertionException("Value was Null", message);
        }

        public static void AreEqual<T>(T expected, T actual, string message = null)
        {
            if (!EqualityComparer<T>.Default.Equals(expected, actual))
                throw new AssertionException("Values are not equal.\nExpected: " + expected + " == " + actual, message);
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface IUserProfile
    {
        string userName { get; }
        string id { get; }
        bool isFriend { get; }
    }

    public interface ILocalUser : IUserProfile
    {
        bool authenticated { get; }
        bool underage { get; }
        IUserProfile[] friends { get; }
        void Authenticate(Action<bool> callback);
    }
}
