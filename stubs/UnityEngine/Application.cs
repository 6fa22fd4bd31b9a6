// Stand-in for the Unity engine (UnityEngine.dll): Debug, Application, SystemInfo, PlayerPrefs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
    // Log lines go to standard error, so standard output stays the host's.
    public static class Debug
    {
        static void Write(string level, object message) => Console.Error.WriteLine($"[{level}] {message}");
        public static void Log(object message) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogError(object message) => Write("Error", message);
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
    }

    public static class Application
    {
        /// <summary>From UNITY_PERSISTENT_DATA_PATH (read on every access); created if missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-standin");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>From UNITY_DATA_PATH, else the Assets folder beside the program.</summary>
        public static string dataPath
        {
            get
            {
                var path = Environment.GetEnvironmentVariable("UNITY_DATA_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "Assets") : path;
            }
        }

        /// <summary>From UNITY_SYSTEM_LANGUAGE (an enum name) if set, else English.</summary>
        public static SystemLanguage systemLanguage =>
            Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_SYSTEM_LANGUAGE"), true, out SystemLanguage l) ? l : SystemLanguage.English;

        /// <summary>
        /// Unity opens the URL in the browser or the system's handler; this stub only writes it to
        /// the log.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log($"Application.OpenURL: {url}");
    }

    public static class SystemInfo
    {
        // Stable for this machine: a hash of its name.
        public static string deviceUniqueIdentifier
        {
            get
            {
                using (var sha = SHA1.Create())
                    return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName)).Select(b => b.ToString("x2")));
            }
        }
    }

    /// <summary>Kept in &lt;persistentDataPath&gt;/PlayerPrefs.json, written on every change.</summary>
    public static class PlayerPrefs
    {
        internal static string loadedPath;
        static Dictionary<string, int> values = new Dictionary<string, int>();

        static Dictionary<string, int> Values
        {
            get
            {
                var path = Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");
                if (path != loadedPath)
                {
                    loadedPath = path;
                    values = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, int>>(File.ReadAllText(path)) : new Dictionary<string, int>();
                }
                return values;
            }
        }

        /// <summary>
        /// Each call writes the whole file through Save at once. Unity keeps a changed value in
        /// memory and writes it only on Save or when the application quits.
        /// </summary>
        public static void SetInt(string key, int value)
        {
            Values[key] = value;
            Save();
        }
        public static int GetInt(string key) => Values.TryGetValue(key, out var v) ? v : 0;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void Save()
        {
            var v = Values;
            File.WriteAllText(loadedPath, JsonConvert.SerializeObject(v, Formatting.Indented));
        }
    }
}
