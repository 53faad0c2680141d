// Stand-in for UnityEngine.Application: paths, identity and platform calls of the Android player the game runs on.

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public enum ThreadPriority
    {
        Low = 0,
        BelowNormal = 1,
        Normal = 2,
        High = 4
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Raised with each line logged through Debug (no stack traces are kept).</summary>
        public static event LogCallback logMessageReceived;

        internal static void RaiseLogMessage(string condition, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null)
            {
                handler(condition, string.Empty, type);
            }
        }

        public static string persistentDataPath
        {
            get { return EngineHost.PersistentDataPath; }
        }

        public static bool isEditor
        {
            get { return false; }
        }

        public static bool isPlaying
        {
            get { return true; }
        }

        public static RuntimePlatform platform
        {
            get { return RuntimePlatform.Android; }
        }

        public static string version { get; set; } = "1.0";

        public static string productName { get; set; } = "Game";

        public static string identifier { get; set; } = "com.game";

        public static ThreadPriority backgroundLoadingPriority { get; set; } = ThreadPriority.BelowNormal;

        /// <summary>True once Quit has been called; the host ends its frame loop.</summary>
        public static bool QuitRequested { get; internal set; }

        public static void Quit()
        {
            QuitRequested = true;
            EngineHost.Broadcast("OnApplicationQuit");
        }

        /// <summary>The URL is only logged: this machine has no browser to hand it to.</summary>
        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }
}
