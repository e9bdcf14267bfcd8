// Stand-in for UnityEngine's Application (Unity engine, not available here): the player's settings and
// paths as a desktop Linux player has them. streamingAssetsPath is "StreamingAssets" beside the program,
// persistentDataPath is EngineHost.PersistentDataPath ("persistent" in the working folder by default),
// Quit ends the host's loop (EngineHost.QuitRequested), OpenURL prints the address.
using System;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public sealed class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        /// <summary>Raised on the main thread for every Debug.Log* message.</summary>
        public static event LogCallback logMessageReceived;

        public static bool isMobilePlatform { get { return false; } }

        /// <summary>A desktop player on a cable network.</summary>
        public static NetworkReachability internetReachability { get { return NetworkReachability.ReachableViaLocalAreaNetwork; } }

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }

        static string ProgramFolder { get { return AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\'); } }

        public static string dataPath { get { return ProgramFolder; } }

        public static string streamingAssetsPath { get { return ProgramFolder + "/StreamingAssets"; } }

        public static string persistentDataPath
        {
            get
            {
                string path = EngineHost.PersistentDataPath;
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string companyName { get { return string.Empty; } }

        public static string productName
        {
            get
            {
                Assembly entry = Assembly.GetEntryAssembly();
                return entry != null ? entry.GetName().Name : string.Empty;
            }
        }

        public static string identifier { get { return string.Empty; } }

        public static string version
        {
            get
            {
                Assembly entry = Assembly.GetEntryAssembly();
                return entry != null ? entry.GetName().Version.ToString() : string.Empty;
            }
        }

        /// <summary>No Unity here: names the stand-in instead of an engine version.</summary>
        public static string unityVersion { get { return "stand-in"; } }

        public static int targetFrameRate { get; set; } = -1;

        public static void Quit() { EngineHost.QuitRequested = true; }

        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }

        internal static void Raise(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler == null || !EngineHost.OnMainThread) return;
            try
            {
                handler(condition, stackTrace, type);
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("Exception in a logMessageReceived handler: " + e);
            }
        }
    }
}
