// Stand-in for the Unity engine's global settings and services (Time, Screen, Application, QualitySettings, PlayerPrefs, Debug).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        internal static double s_Time, s_Unscaled;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static float unscaledTime { get { return (float)s_Unscaled; } }

        /// <summary>
        /// The frame length is used as given, without the cap Unity puts on deltaTime through
        /// Time.maximumDeltaTime.
        /// </summary>
        internal static void Advance(float frame)
        {
            frameCount++;
            unscaledDeltaTime = frame;
            deltaTime = frame * timeScale;
            s_Time += deltaTime;
            s_Unscaled += frame;
        }

        internal static void Reset()
        {
            s_Time = s_Unscaled = 0;
            deltaTime = unscaledDeltaTime = 0;
            timeScale = 1f;
            frameCount = 0;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static float dpi { get; set; } = 96;
        public static bool fullScreen { get; set; }

        /// <summary>
        /// The new size applies at once here, while Unity switches resolution only once the current
        /// frame has finished.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }

        internal static void Reset() { SetResolution(1280, 720, false); dpi = 96; }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public static class Application
    {
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
        public static bool isEditor { get; set; }
        /// <summary>
        /// Fixed at true even when isEditor is set, whereas Unity reports false in the editor
        /// outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static string productName { get; set; } = "My project";
        public static string openedURL { get; private set; }
        public static bool isMobilePlatform { get { return platform == RuntimePlatform.Android || platform == RuntimePlatform.IPhonePlayer; } }

        /// <summary>
        /// Only records the URL; nothing is opened.
        /// </summary>
        public static void OpenURL(string url) { openedURL = url; }

        internal static void Reset()
        {
            platform = RuntimePlatform.LinuxPlayer;
            isEditor = false;
            productName = "My project";
            openedURL = null;
        }
    }

    // Unity's six default quality levels; choosing one applies its anti-aliasing and vSync, as Unity does.
    public static class QualitySettings
    {
        static readonly string[] s_Names = { "Very Low", "Low", "Medium", "High", "Very High", "Ultra" };
        static readonly int[] s_AntiAliasing = { 0, 0, 0, 2, 4, 4 };
        static readonly int[] s_VSync = { 0, 0, 1, 1, 1, 1 };
        static int s_Level = 5;

        public static string[] names { get { return (string[])s_Names.Clone(); } }
        public static int antiAliasing { get; set; } = 4;
        public static int vSyncCount { get; set; } = 1;
        public static int GetQualityLevel() { return s_Level; }
        public static void SetQualityLevel(int index)
        {
            s_Level = Mathf.Clamp(index, 0, s_Names.Length - 1);
            antiAliasing = s_AntiAliasing[s_Level];
            vSyncCount = s_VSync[s_Level];
        }

        internal static void Reset() { SetQualityLevel(5); }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for the process and are never written to disk as Unity's
        /// PlayerPrefs are.
        /// </summary>
        static readonly Dictionary<string, object> s_Values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { object v; return s_Values.TryGetValue(key, out v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { object v; return s_Values.TryGetValue(key, out v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { object v; return s_Values.TryGetValue(key, out v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { s_Values[key] = value; }
        public static void SetFloat(string key, float value) { s_Values[key] = value; }
        public static void SetString(string key, string value) { s_Values[key] = value; }
        public static bool HasKey(string key) { return s_Values.ContainsKey(key); }
        public static void DeleteKey(string key) { s_Values.Remove(key); }
        public static void DeleteAll() { s_Values.Clear(); }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.Out.WriteLine(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        public static void LogWarning(object message) { Console.Out.WriteLine("Warning: " + message); }
        public static void LogWarningFormat(string format, params object[] args) { LogWarning(string.Format(format, args)); }
        public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
        public static void LogException(Exception exception) { Console.Error.WriteLine("Exception: " + exception); }
    }
}
