// Stand-in for Unity's UnityEngine.Debug: log lines go to standard output.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(Text(message)); }
        /// <summary>
        /// Unity marks a warning or error by its log type instead of adding a text prefix.
        /// </summary>
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + Text(message)); }
        public static void LogError(object message) { Console.WriteLine("Error: " + Text(message)); }
        public static void LogFormat(string format, params object[] args) { Console.WriteLine(string.Format(format, args)); }

        static string Text(object message) { return message == null ? "Null" : message.ToString(); }
    }
}
