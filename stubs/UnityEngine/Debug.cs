// Stand-in for the Unity engine: Debug, whose log lines the player prints; this is a release player,
// so isDebugBuild is false.
using System;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>
        /// Always false in this stub, where Unity returns true in the editor and in development
        /// builds.
        /// </summary>
        public static bool isDebugBuild { get { return false; } }

        public static void Log(object message) { Write(LogType.Log, message); }
        public static void Log(object message, Object context) { Write(LogType.Log, message); }
        public static void LogWarning(object message) { Write(LogType.Warning, message); }
        public static void LogError(object message) { Write(LogType.Error, message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, exception); }

        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration) { }

        static void Write(LogType type, object message)
        {
            string text = message == null ? "Null" : message is Object o && o == null ? "null" : message.ToString();
            if (type == LogType.Error || type == LogType.Exception) Engine.LogError(text);
            Application.Report(text, type);
        }
    }
}
