// Stand-in for the Unity engine: Application. This is the desktop Linux player; OpenURL and Quit are
// reported in the log, not carried out.
using System;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor, OSXPlayer, WindowsPlayer, WindowsEditor, IPhonePlayer, Android, LinuxPlayer, LinuxEditor }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        /// <summary>
        /// Whether log lines are also printed on standard output, as the player's log is.
        /// </summary>
        public static bool printLog = true;

        internal static string dataDirectory = Environment.GetEnvironmentVariable("PLAYER_DATA_PATH")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-player");

        public static RuntimePlatform platform { get { return RuntimePlatform.LinuxPlayer; } }
        public static string persistentDataPath { get { return dataDirectory; } }

        public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }

        public static void Quit() { Debug.Log("Application.Quit"); }

        public static bool CanStreamedLevelBeLoaded(int levelIndex) { return Engine.FindScene(levelIndex) != null; }

        public static bool CanStreamedLevelBeLoaded(string levelName) { return Engine.FindScene(levelName) != null; }

        internal static void Report(string text, LogType type)
        {
            if (printLog) Console.Out.WriteLine(type == LogType.Log ? text : type + ": " + text);
            logMessageReceived?.Invoke(text, string.Empty, type);
        }
    }
}
