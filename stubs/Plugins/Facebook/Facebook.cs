// Stand-in for the Facebook SDK for Unity (Facebook.Unity): the SDK initialises, but nobody is logged in; a login, a Graph call and a share all report failure through their callbacks. Not the real library (see README.md).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);
    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod
    {
        GET,
        POST,
        DELETE
    }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        bool Cancelled { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
        Texture2D Texture { get; }
    }

    public interface IShareResult : IResult
    {
    }

    public class AccessToken
    {
        /// <summary>Always null here: nobody is logged in.</summary>
        public static AccessToken CurrentAccessToken { get; private set; }

        public string TokenString { get; private set; }
        public string UserId { get; private set; }
        public IEnumerable<string> Permissions { get; private set; }
    }

    /// <summary>The failed answer every call gets.</summary>
    internal class FailedResult : ILoginResult, IGraphResult, IShareResult
    {
        internal FailedResult(string error, bool cancelled)
        {
            Error = error;
            Cancelled = cancelled;
        }

        public string Error { get; private set; }
        public string RawResult { get { return null; } }
        public bool Cancelled { get; private set; }
        public AccessToken AccessToken { get { return null; } }
        public Texture2D Texture { get { return null; } }
    }

    public static class FB
    {
        private const string NotAvailable = "Facebook is not available here (stand-in).";

        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn
        {
            get { return false; }
        }

        static FB()
        {
            FrameDriver.ResetDone += () => IsInitialized = false;
        }

        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null) onInitComplete();
        }

        public static void ActivateApp()
        {
        }

        /// <summary>The login dialog cannot open: the callback gets an error, nobody is logged in.</summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            if (callback != null) callback(new FailedResult(NotAvailable, false));
        }

        public static void LogOut()
        {
        }

        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback = null, IDictionary<string, string> formData = null)
        {
            if (callback != null) callback(new FailedResult(NotAvailable, false));
        }

        /// <summary>The share dialog cannot open: the callback gets an error and counts as not shared.</summary>
        public static void ShareLink(Uri contentURL = null, string contentTitle = "", string contentDescription = "", Uri photoURL = null, FacebookDelegate<IShareResult> callback = null)
        {
            if (callback != null) callback(new FailedResult(NotAvailable, true));
        }
    }
}

namespace Facebook.MiniJSON
{
    /// <summary>MiniJSON as bundled with the Facebook SDK: hands the work on to Newtonsoft.Json (see MiniJSON.Json).</summary>
    public static class Json
    {
        public static object Deserialize(string json)
        {
            return global::MiniJSON.Json.Deserialize(json);
        }
    }
}
