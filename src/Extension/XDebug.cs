using UnityEngine;

namespace Extension
{
    /// <summary>
    /// The log entry points the framework and the scripts use. Everything goes through
    /// UnityEngine.Debug, so Application.logMessageReceived (and with it the debug console and its
    /// log file) sees every line; the console itself is only attached when AppConfig.IsDebug.
    /// </summary>
    public static class XDebug
    {
        public static void Log(string m)
        {
            Debug.Log(m);
        }

        public static void LogError(string m)
        {
            Debug.LogError(m);
        }

        /// <summary>
        /// Debug.Break: pauses the editor at a point of interest; a player goes on.
        /// </summary>
        public static void Break()
        {
            Debug.Break();
        }
    }
}
