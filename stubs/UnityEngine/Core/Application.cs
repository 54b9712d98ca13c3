// Stand-in for UnityEngine (engine not available here): Application paths and platform, Time, Screen, SystemInfo.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable = 0, ReachableViaCarrierDataNetwork = 1, ReachableViaLocalAreaNetwork = 2 }

    public static class Application
    {
        // Data folder: the static DataDir if set, else the environment variable OBDAVEL_DATA_DIR, else "<base dir>/Data".
        // persistentDataPath = <DataDir>/persistent (made on first use), streamingAssetsPath = <DataDir>/StreamingAssets;
        // the host may also set either path itself.
        static string s_DataDir, s_Persistent, s_Streaming;
        public static string DataDir
        {
            get
            {
                if (s_DataDir != null) return s_DataDir;
                var env = Environment.GetEnvironmentVariable("OBDAVEL_DATA_DIR");
                return !string.IsNullOrEmpty(env) ? env : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Data");
            }
            set { s_DataDir = value; }
        }
        public static string persistentDataPath
        {
            get { var p = s_Persistent ?? Path.Combine(DataDir, "persistent"); Directory.CreateDirectory(p); return p; }
            set { s_Persistent = value; }
        }
        public static string streamingAssetsPath
        {
            get { return s_Streaming ?? Path.Combine(DataDir, "StreamingAssets"); }
            set { s_Streaming = value; }
        }

        // Settable by the host (the player chooses which device it stands in for).
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static int targetFrameRate { get; set; } = 30;

        public static void OpenURL(string url) { Debug.Log("[Application] OpenURL " + url); }
        public static void Quit() { Debug.Log("[Application] Quit"); EngineLoop.QuitRequested = true; }
    }

    public static class Time
    {
        // Kept in double so that waits of whole frames add up exactly.
        internal static double s_Time, s_UnscaledTime;
        public static float time { get { return (float)s_Time; } }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get { return (float)s_UnscaledTime; } }
        public static float fixedDeltaTime { get { return EngineLoop.FrameSeconds; } }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; internal set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 1280;
        public static int height { get; set; } = 720;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; set; } = "stand-in-device-0001";
        public static string deviceModel { get { return "Stand-in device"; } }
        public static string operatingSystem { get { return Environment.OSVersion.ToString(); } }
    }
}
