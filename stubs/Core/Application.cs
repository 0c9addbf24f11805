// Stand-in for the Unity engine's Application (platform facts, data path settable by the host, Quit/OpenURL only log).
using System.IO;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8,
        Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public static class Application
    {
        static string dataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent");

        public static bool isEditor { get { return EngineLoop.editMode; } }
        public static bool isPlaying { get { return !EngineLoop.editMode; } }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }
        /// <summary>
        /// Settable here, unlike Unity's read-only property, and setting it also unloads
        /// PlayerPrefs.
        /// </summary>
        public static string persistentDataPath { get { return dataPath; } set { dataPath = value; PlayerPrefs.Unload(); } }
        public static string temporaryCachePath { get { return Path.Combine(Path.GetTempPath(), "unity-standin", "cache"); } }
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static string version = "1.0";
        public static string bundleIdentifier = "com.standin.game";
        public static int targetFrameRate = -1;
        public static bool runInBackground;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>
        /// Only logs, unlike Unity, where Quit ends the running player.
        /// </summary>
        public static void Quit() { Debug.Log("Application.Quit"); }
        public static void OpenURL(string url) { Debug.Log("Application.OpenURL " + url); }
    }
}
