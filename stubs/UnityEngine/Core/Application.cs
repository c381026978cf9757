// Stand-in for the Unity engine: Application, SystemInfo, Screen and their enums. Not the real engine (see README.md).
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        OSXDashboardPlayer = 4,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hungarian = Hugarian
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaCarrierDataNetwork = 1,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum UserAuthorization
    {
        WebCam = 1,
        Microphone = 2
    }

    public enum DeviceType
    {
        Unknown = 0,
        Handheld = 1,
        Console = 2,
        Desktop = 3
    }

    public static class Application
    {
        static string s_PersistentDataPath;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback cb = logMessageReceived;
            if (cb != null) cb(condition, stackTrace, type);
        }

        // Settable by the host and tests; default: a folder under the user's local data, or temp.
        public static string persistentDataPath
        {
            get
            {
                if (s_PersistentDataPath == null)
                {
                    string root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData);
                    if (string.IsNullOrEmpty(root)) root = Path.GetTempPath();
                    string path = Path.Combine(root, "unity-standin", productName);
                    try { Directory.CreateDirectory(path); }
                    catch (Exception)
                    {
                        path = Path.Combine(Path.GetTempPath(), "unity-standin", productName);
                        Directory.CreateDirectory(path);
                    }
                    s_PersistentDataPath = path;
                }
                return s_PersistentDataPath;
            }
            set
            {
                s_PersistentDataPath = value;
                if (!string.IsNullOrEmpty(value)) Directory.CreateDirectory(value);
            }
        }

        public static string dataPath { get { return AppContext.BaseDirectory; } }
        public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
        /// <summary>
        /// This is the shared system temp folder, while Unity gives a cache folder of the app's
        /// own.
        /// </summary>
        public static string temporaryCachePath { get { return Path.GetTempPath(); } }

        /// <summary>
        /// These values have setters here, while Unity's Application properties of the same names
        /// are read-only.
        /// </summary>
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        public static bool isPlaying { get { return true; } }
        public static string version { get; set; } = "1.0";
        public static string identifier { get; set; } = "com.example.game";
        public static string productName { get; set; } = "game";
        public static string companyName { get; set; } = "company";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }

        /// <summary>
        /// This only logs the address, unlike Unity, which hands it to the system to open.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("[Application] OpenURL " + url);
        }

        /// <summary>
        /// This only logs and the process keeps running, unlike Unity, where Quit closes the
        /// player.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("[Application] Quit");
        }

        public static AsyncOperation RequestUserAuthorization(UserAuthorization mode)
        {
            return AsyncOperation.Done();
        }

        // Only a microphone a test plugged in (Microphone.Connect) is allowed; nothing else is.
        public static bool HasUserAuthorization(UserAuthorization mode)
        {
            return mode == UserAuthorization.Microphone && Microphone.devices.Length > 0;
        }

        internal static string s_PendingScreenshot;

        // As in Unity, the file is written at the end of the frame (here blank); a bare name goes under persistentDataPath, as on mobile.
        public static void CaptureScreenshot(string filename)
        {
            Debug.Log("[Application] CaptureScreenshot " + filename + " (nothing is rendered)");
            s_PendingScreenshot = Path.Combine(persistentDataPath, filename);
        }

        internal static void WriteScreenshot()
        {
            if (s_PendingScreenshot == null) return;
            File.WriteAllBytes(s_PendingScreenshot, new byte[0]);
            s_PendingScreenshot = null;
        }
    }

    public static class SystemInfo
    {
        static string s_DeviceId;

        public static string deviceUniqueIdentifier
        {
            get
            {
                // Unless it is set, this is a new random id for each run of the process, whereas
                // Unity's stays the same on a given device.
                if (s_DeviceId == null) s_DeviceId = Guid.NewGuid().ToString("N");
                return s_DeviceId;
            }
            set { s_DeviceId = value; }
        }

        public static string deviceModel { get; set; } = "Stand-in device";
        public static string deviceName { get; set; } = "stand-in";
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
        public static DeviceType deviceType { get; set; } = DeviceType.Handheld;
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum ScreenOrientation
    {
        Unknown = 0,
        Portrait = 1,
        PortraitUpsideDown = 2,
        LandscapeLeft = 3,
        LandscapeRight = 4,
        AutoRotation = 5,
        Landscape = 3
    }

    // Values a test can set; Reset puts back a 1080x1920 portrait phone.
    public static class Screen
    {
        public static int width { get; set; }
        public static int height { get; set; }
        public static float dpi { get; set; }
        public static int sleepTimeout { get; set; }
        public static ScreenOrientation orientation { get; set; }
        public static bool fullScreen { get; set; }
        static Rect? s_SafeArea;

        public static Rect safeArea
        {
            get { return s_SafeArea ?? new Rect(0f, 0f, width, height); }
            set { s_SafeArea = value; }
        }

        static Screen()
        {
            Reset();
        }

        public static void SetResolution(int w, int h, bool full)
        {
            width = w;
            height = h;
            fullScreen = full;
        }

        internal static void Reset()
        {
            width = 1080;
            height = 1920;
            dpi = 440f;
            sleepTimeout = SleepTimeout.SystemSetting;
            orientation = ScreenOrientation.Portrait;
            fullScreen = true;
            s_SafeArea = null;
        }
    }
}
