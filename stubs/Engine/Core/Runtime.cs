// Stand-ins for UnityEngine.Time, Debug, Application, PlayerPrefs and TextAsset (Unity engine).
// Time is simulated: each frame advances a fixed step, so runs repeat. PlayerPrefs live in a file under persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float fixedDeltaTime = 0.02f;
        public static float timeScale = 1f;
        public static float time { get; private set; }
        public static float deltaTime { get { return fixedDeltaTime * timeScale; } }
        public static float unscaledDeltaTime { get { return fixedDeltaTime; } }
        /// <summary>
        /// Counts fixed steps and ignores timeScale: 50 frames read as 1 second, unlike Unity's
        /// real elapsed time.
        /// </summary>
        public static float realtimeSinceStartup { get; private set; }
        public static int frameCount { get; private set; }
        internal static void Advance() { time += deltaTime; realtimeSinceStartup += fixedDeltaTime; frameCount++; }
        internal static void Reset() { time = 0f; realtimeSinceStartup = 0f; frameCount = 0; timeScale = 1f; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
    public enum SystemLanguage { ChineseSimplified = 40, ChineseTraditional = 41, English = 10 }

    public static class Application
    {
        /// <summary>The host plays the part of the Android player the game was made for.</summary>
        public static RuntimePlatform platform = RuntimePlatform.Android;
        public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static SystemLanguage systemLanguage = SystemLanguage.ChineseSimplified;
        public static string persistentDataPath
        {
            get
            {
                string dir = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                if (string.IsNullOrEmpty(dir)) dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".tankgame");
                Directory.CreateDirectory(dir);
                return dir;
            }
        }
        /// <summary>
        /// Gives the same folder as persistentDataPath, unlike Unity, where dataPath is the game's
        /// own data folder.
        /// </summary>
        public static string dataPath { get { return persistentDataPath; } }
        public static void OpenURL(string url) { Console.WriteLine("OpenURL: " + url); }
        public static bool quitRequested;
        /// <summary>
        /// Unlike Unity, the program does not end; quitRequested is only set.
        /// </summary>
        public static void Quit() { quitRequested = true; Console.WriteLine("Application.Quit"); }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string FilePath { get { return Path.Combine(Application.persistentDataPath, "playerprefs.txt"); } }
        private static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = new Dictionary<string, string>();
                if (File.Exists(FilePath))
                    foreach (string line in File.ReadAllLines(FilePath))
                    {
                        int tab = line.IndexOf('\t');
                        if (tab > 0) values[line.Substring(0, tab)] = Uri.UnescapeDataString(line.Substring(tab + 1));
                    }
                return values;
            }
        }
        private static void Write()
        {
            File.WriteAllLines(FilePath, Values.Select(p => p.Key + "\t" + Uri.EscapeDataString(p.Value)));
        }
        /// <summary>Forgets what was read, so the next read comes from the file again (another data folder in tests).</summary>
        public static void Reload() { values = null; }
        public static bool HasKey(string key) { return Values.ContainsKey(key); }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { return Values.TryGetValue(key, out string v) && int.TryParse(v, out int i) ? i : defaultValue; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out string v) ? v : defaultValue; }
        /// <summary>
        /// Writes the file on every set, unlike Unity, which keeps changes in memory until Save or
        /// quit.
        /// </summary>
        public static void SetInt(string key, int value) { Values[key] = value.ToString(); Write(); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Write(); }
        public static void DeleteKey(string key) { if (Values.Remove(key)) Write(); }
        public static void Save() { Write(); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
        /// <summary>
        /// The UTF-8 encoding of text, not the file's raw bytes as in Unity.
        /// </summary>
        public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text ?? ""); } }
    }
}
