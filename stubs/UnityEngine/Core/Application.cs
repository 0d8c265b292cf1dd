// Engine stand-in for Unity: the application's paths live in a run folder, data comes from the project's Assets
// folder, and a level load goes through the host's table of scenes.
using System;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        static string s_runFolder;
        static string s_dataPath;

        public static event LogCallback logMessageReceived;

        /// <summary>Where this run keeps its files (PlayerPrefs, persistent data, cache); set by the host or a test.</summary>
        public static string runFolder
        {
            get { return s_runFolder ?? (s_runFolder = Path.Combine(Directory.GetParent(dataPath).FullName, "run")); }
            set { s_runFolder = value; }
        }

        public static string dataPath
        {
            get
            {
                if (s_dataPath != null) return s_dataPath;
                foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                    for (DirectoryInfo d = new DirectoryInfo(start); d != null; d = d.Parent)
                        if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources"))) return s_dataPath = Path.Combine(d.FullName, "Assets");
                return s_dataPath = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
            }
            set { s_dataPath = value; }
        }

        public static string persistentDataPath { get { return Folder("persistent"); } }
        public static string temporaryCachePath { get { return Folder("cache"); } }
        public static string streamingAssetsPath { get { return Path.Combine(dataPath, "StreamingAssets"); } }

        static string Folder(string name)
        {
            string path = Path.Combine(runFolder, name);
            Directory.CreateDirectory(path);
            return path;
        }

        public static bool isPlaying { get { return true; } }
        public static bool isEditor { get { return false; } }
        public static bool isMobilePlatform { get { return true; } }
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string unityVersion { get { return "4.6.9f1"; } }
        public static string version { get; set; } = "1.0";
        public static string bundleIdentifier { get; set; } = "com.example.normandy";
        public static int targetFrameRate { get; set; } = -1;
        public static bool runInBackground { get; set; }
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static ThreadPriority backgroundLoadingPriority { get; set; }

        public static string loadedLevelName { get { return Engine.LoadedLevelName; } }
        public static int loadedLevel { get { return Engine.LoadedLevel; } }
        public static bool isLoadingLevel { get { return false; } }

        public static void LoadLevel(string name) { Engine.LoadLevel(name, false); }
        public static void LoadLevelAdditive(string name) { Engine.LoadLevel(name, true); }
        public static AsyncOperation LoadLevelAsync(string name) { return Engine.LoadLevel(name, false); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { return Engine.LoadLevel(name, true); }

        public static void OpenURL(string url) { Debug.Log("OpenURL " + url); }

        public static void Quit() { Engine.Quit(); }

        internal static void RaiseLog(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null) handler(condition, stackTrace, type);
        }
    }

    public enum ThreadPriority { Low = 0, BelowNormal = 1, Normal = 2, High = 4 }
}
