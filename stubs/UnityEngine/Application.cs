// Stand-in for the Unity engine (Application, Time, Debug, Screen, PlayerPrefs): host-set state and logging to stderr.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public enum LogType { Error, Warning, Log, Exception }

    public static class Application
    {
        public static string persistentDataPath = Path.Combine(Environment.CurrentDirectory, "data");
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static bool isPlaying { get { return true; } }

        /// <summary>Set by Quit(); the host ends its loop when it sees it.</summary>
        public static bool QuitRequested;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;

        internal static void RaiseLog(string condition, string stackTrace, LogType type) { logMessageReceived?.Invoke(condition, stackTrace, type); }

        public static void Quit()
        {
            if (QuitRequested) return;
            QuitRequested = true;
            foreach (MonoBehaviour mb in Engine.behaviours.ToArray())
                if (!mb.destroyed && mb.owner != null && mb.owner.IsLive) Engine.CallMagic(mb, "OnApplicationQuit");
        }
    }

    public static class Time
    {
        internal static double timeValue, unscaledTimeValue;
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get { return (float)timeValue; } }
        public static float timeScale = 1f;
        public static int frameCount { get; internal set; }
        internal static double levelLoadTime;

        internal static void Advance(float step)
        {
            frameCount++;
            unscaledDeltaTime = step;
            deltaTime = step * timeScale;
            unscaledTimeValue += step;
            timeValue += deltaTime;
        }

        internal static void Reset()
        {
            timeValue = unscaledTimeValue = levelLoadTime = 0;
            deltaTime = unscaledDeltaTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Write(LogType.Log, "", message); }
        public static void LogWarning(object message) { Write(LogType.Warning, "Warning: ", message); }
        public static void LogError(object message) { Write(LogType.Error, "Error: ", message); }
        public static void LogException(Exception exception) { Write(LogType.Exception, "Exception: ", exception); }

        /// <summary>One line on standard error per message.</summary>
        private static void Write(LogType type, string prefix, object message)
        {
            string text = message == null ? "Null" : message is Exception e ? e.ToString() : message.ToString();
            string line = (prefix + text).Replace("\r", "").Replace("\n", " | ");
            Console.Error.WriteLine(line);
            Application.RaiseLog(text, message is Exception ex ? ex.StackTrace ?? "" : "", type);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 1280 by 720 in this stub, whereas Unity reports the current screen
        /// or window size.
        /// </summary>
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
    }

    /// <summary>Key/value store persisted as a text file in Application.persistentDataPath (reloaded when that path changes).</summary>
    public static class PlayerPrefs
    {
        private const string FileName = "playerprefs.txt";
        private static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        private static string loadedFrom;

        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, FileName); } }

        private static void EnsureLoaded()
        {
            if (loadedFrom == Application.persistentDataPath) return;
            loadedFrom = Application.persistentDataPath;
            values.Clear();
            if (!File.Exists(FilePath)) return;
            foreach (string line in File.ReadAllLines(FilePath))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[0]), raw = Unescape(parts[2]);
                switch (parts[1])
                {
                    case "i": if (int.TryParse(raw, NumberStyles.Integer, CultureInfo.InvariantCulture, out int i)) values[key] = i; break;
                    case "f": if (float.TryParse(raw, NumberStyles.Float, CultureInfo.InvariantCulture, out float f)) values[key] = f; break;
                    default: values[key] = raw; break;
                }
            }
        }

        private static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }

        private static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        public static void Save()
        {
            EnsureLoaded();
            Directory.CreateDirectory(Application.persistentDataPath);
            var lines = values.Select(kv =>
            {
                string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string raw = Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                return Escape(kv.Key) + "\t" + type + "\t" + Escape(raw);
            });
            File.WriteAllLines(FilePath, lines);
        }

        /// <summary>
        /// Every set rewrites the whole file at once through Save. Unity instead keeps changes in
        /// memory and writes them to disk on PlayerPrefs.Save or when the application quits.
        /// </summary>
        private static void Set(string key, object value)
        {
            EnsureLoaded();
            values[key] = value;
            Save();
        }

        public static void SetInt(string key, int value) { Set(key, value); }
        public static void SetString(string key, string value) { Set(key, value ?? ""); }

        public static int GetInt(string key) { EnsureLoaded(); return values.TryGetValue(key, out object v) && v is int i ? i : 0; }
        public static string GetString(string key) { EnsureLoaded(); return values.TryGetValue(key, out object v) && v is string s ? s : ""; }
        public static bool HasKey(string key) { EnsureLoaded(); return values.ContainsKey(key); }

        public static void DeleteKey(string key)
        {
            EnsureLoaded();
            if (values.Remove(key)) Save();
        }

        /// <summary>Forgets the cached values so the next access reads the file again.</summary>
        internal static void Unload() { loadedFrom = null; values.Clear(); }
    }
}
