// Stand-in for UnityEngine's Debug (Unity engine, not available here): log messages. Each one is printed
// (Log to standard output, the others to standard error) and, on the main thread, raises
// Application.logMessageReceived with its stack trace, as a Unity player does.
using System;
using System.Diagnostics;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, message); }

        public static void LogWarning(object message) { Write(LogType.Warning, message); }

        public static void LogError(object message) { Write(LogType.Error, message); }

        public static void LogException(Exception exception)
        {
            string text = exception.GetType().FullName + ": " + exception.Message;
            Console.Error.WriteLine("Exception: " + exception);
            Application.Raise(text, exception.StackTrace ?? string.Empty, LogType.Exception);
        }

        /// <summary>Pauses the editor; a player (which this is) ignores it.</summary>
        public static void Break() { }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message.ToString();
            if (type == LogType.Log) Console.WriteLine(text);
            else Console.Error.WriteLine(type + ": " + text);
            Application.Raise(text, new StackTrace(2, false).ToString(), type);
        }
    }
}
