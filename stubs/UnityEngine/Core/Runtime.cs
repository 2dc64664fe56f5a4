// Stand-in for UnityEngine's Time, Input, Debug, Application and Resources (Unity engine API), driven by the host.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    /// <summary>
    /// Holds frame state that the host fills in: the clock, key and mouse sets, paths and
    /// registered resources. Set adds a key to the down or up set only when its held state changes,
    /// and EndFrame empties those per-frame sets.
    /// </summary>
    public static class Time
    {
        internal static double now, fixedNow;
        public static float time { get { return (float)now; } }
        public static float deltaTime { get; internal set; } = 1f / 60f;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static int frameCount { get; internal set; }
    }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        internal static readonly HashSet<int> mHeld = new HashSet<int>(), mDown = new HashSet<int>(), mUp = new HashSet<int>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool GetMouseButtonDown(int button) { return mDown.Contains(button); }

        internal static void Set<T>(HashSet<T> h, HashSet<T> d, HashSet<T> u, T key, bool isDown)
        {
            if (isDown && h.Add(key)) d.Add(key);
            else if (!isDown && h.Remove(key)) u.Add(key);
        }
        internal static void EndFrame() { down.Clear(); up.Clear(); mDown.Clear(); mUp.Clear(); }
    }

    public static class Debug
    {
        static StreamWriter writer;
        static string writerPath;
        static readonly HashSet<string> opened = new HashSet<string>();

        public static void Log(object message) { Write(message == null ? "Null" : message.ToString()); }
        public static void LogWarning(object message) { Write("Warning: " + message); }
        public static void LogError(object message) { Write("Error: " + message); }
        public static void LogException(Exception exception) { Write("Exception: " + exception); }

        static void Write(string line)
        {
            lock (opened) WriteLocked(line);   // script threads (process readers) log too
        }

        static void WriteLocked(string line)
        {
            try
            {
                var path = Path.Combine(Application.dataPath, "Player.log");
                if (path != writerPath)
                {
                    writer?.Dispose();
                    writerPath = path;
                    Directory.CreateDirectory(Application.dataPath);
                    writer = new StreamWriter(path, !opened.Add(path)) { AutoFlush = true };   // a new log per run, as the player does
                }
                writer.WriteLine(line);
            }
            catch (IOException) { }
            catch (UnauthorizedAccessException) { }
            Host.RaiseLog(line);
        }
    }

    public static class Application
    {
        internal static string persistent;
        public static string dataPath { get; internal set; } = Path.Combine(Environment.CurrentDirectory, "Player_Data");
        public static string streamingAssetsPath { get { return dataPath + "/StreamingAssets"; } }
        public static string persistentDataPath { get { return persistent ?? dataPath + "/persistent"; } }
        public static string version { get; internal set; } = "1.0";
        public static bool isPlaying { get { return true; } }
        public static void Quit() { Engine.Quit(); }
        /// <summary>
        /// This only logs the URL, where Unity would ask the system to open it.
        /// </summary>
        public static void OpenURL(string url) { Debug.Log("OpenURL: " + url); }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        public static Object Load(string path) { Object o; return assets.TryGetValue(path, out o) ? o : null; }
        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }
}
