// Engine stand-in: Time, Application, Screen, Debug, coroutine yield types, Random and platform enums.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Time, s_DeltaTime, s_UnscaledTime, s_UnscaledDeltaTime, s_FixedTime;
        internal static int s_FrameCount;
        internal static bool s_InFixedStep;

        public static float time => s_InFixedStep ? s_FixedTime : s_Time;
        public static float deltaTime => s_InFixedStep ? fixedDeltaTime : s_DeltaTime;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float realtimeSinceStartup => s_UnscaledTime;
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float dt)
        {
            s_UnscaledDeltaTime = dt;
            s_UnscaledTime += dt;
            s_DeltaTime = dt * timeScale;
            s_Time += s_DeltaTime;
            s_FrameCount++;
        }

        internal static void Reset()
        {
            s_Time = s_DeltaTime = s_UnscaledTime = s_UnscaledDeltaTime = s_FixedTime = 0f;
            s_FrameCount = 0;
            s_InFixedStep = false;
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, OSXDashboardPlayer = 4, WindowsWebPlayer = 5,
        WindowsEditor = 7, IPhonePlayer = 8, XBOX360 = 10, PS3 = 9, Android = 11, LinuxPlayer = 13, LinuxEditor = 16,
        WebGLPlayer = 17, WP8Player = 18, MetroPlayerX86 = 19, WSAPlayerX86 = 19, MetroPlayerX64 = 20, WSAPlayerX64 = 20,
        MetroPlayerARM = 21, WSAPlayerARM = 21, TizenPlayer = 23, PS4 = 25, XboxOne = 27
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hugarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown, Hungarian = 18
    }

    public static class Application
    {
        internal static string s_LoadedLevelName = "";

        public static RuntimePlatform platform => Engine.Platform;
        public static bool isMobilePlatform => Engine.Platform == RuntimePlatform.IPhonePlayer || Engine.Platform == RuntimePlatform.Android;
        public static string persistentDataPath => Engine.DataFolder;
        public static SystemLanguage systemLanguage => Engine.SystemLanguage;
        public static int targetFrameRate { get; set; } = -1;
        public static string loadedLevelName => s_LoadedLevelName;

        public static void LoadLevel(string name) => Engine.RequestLevel(name, null);
        public static void LoadLevel(int index) => Engine.RequestLevel(SceneName(index), null);

        public static AsyncOperation LoadLevelAsync(string name)
        {
            var op = new AsyncOperation { m_Level = name };
            Engine.AddAsyncOperation(op);
            return op;
        }
        public static AsyncOperation LoadLevelAsync(int index) => LoadLevelAsync(SceneName(index));

        static string SceneName(int index)
        {
            if (index < 0 || index >= Engine.BuildScenes.Count)
                throw new ArgumentException("Level index " + index + " is not in Engine.BuildScenes.");
            return Engine.BuildScenes[index];
        }

        public static void Quit() => Engine.Quit();

        /// <summary>
        /// This only prints the address to standard output. Unlike Unity, no browser or app is
        /// opened.
        /// </summary>
        public static void OpenURL(string url) => Console.Out.WriteLine("OpenURL " + url);
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string m_Level;
        internal bool m_ReadyToActivate;
        float m_Progress;
        bool m_Done;

        public bool allowSceneActivation { get; set; } = true;
        public bool isDone => m_Done;
        public float progress => m_Progress;

        internal void Tick()
        {
            if (m_Done) return;
            // Loading is simulated: each Tick adds 0.3 up to a cap of 0.9, so progress reads 0.3,
            // 0.6, then 0.9. m_ReadyToActivate turns true at the cap only if allowSceneActivation
            // is set, and progress reaches 1 only through Complete. In Unity, progress follows the
            // real load.
            m_Progress = Math.Min(0.9f, m_Progress + 0.3f);
            m_ReadyToActivate = m_Progress >= 0.9f && allowSceneActivation;
        }

        internal void Complete()
        {
            m_Progress = 1f;
            m_Done = true;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum WaitKind { None, NextFrame, Time, EndOfFrame, FixedUpdate, Other, Async }

        internal MonoBehaviour m_Owner;
        internal IEnumerator m_Root, m_Routine;
        internal string m_MethodName;
        internal bool m_Done;
        internal WaitKind m_Wait;
        internal float m_ResumeTime;
        internal int m_YieldFrame;
        internal Coroutine m_Child;
        internal AsyncOperation m_Async;

        internal Coroutine() { }
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        static int s_Width = 1920, s_Height = 1080;

        public static int width { get => s_Width; set => s_Width = value; }
        public static int height { get => s_Height; set => s_Height = value; }
        public static bool fullScreen { get; set; } = true;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
        public static Resolution currentResolution => new Resolution { width = s_Width, height = s_Height, refreshRate = 60 };

        public static Resolution[] resolutions
        {
            get
            {
                var list = new List<Resolution>();
                // This is a fixed list plus the current size, and every entry reports 60 Hz. Unity
                // lists the display's real modes.
                foreach (var (w, h) in new[] { (1024, 768), (1280, 720), (1366, 768), (1600, 900), (1920, 1080), (2560, 1440) })
                    list.Add(new Resolution { width = w, height = h, refreshRate = 60 });
                if (!list.Exists(r => r.width == s_Width && r.height == s_Height))
                    list.Add(currentResolution);
                list.Sort((a, b) => a.width != b.width ? a.width.CompareTo(b.width) : a.height.CompareTo(b.height));
                return list.ToArray();
            }
        }

        public static void SetResolution(int width, int height, bool fullscreen) => SetResolution(width, height, fullscreen, 0);
        /// <summary>
        /// preferredRefreshRate is ignored and nothing is applied to a display. Only the stored
        /// width, height and fullScreen change.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate)
        {
            s_Width = width;
            s_Height = height;
            fullScreen = fullscreen;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class QualitySettings
    {
        static int s_Level = 3;
        /// <summary>
        /// These are six fixed level names, built as a new array on each read. Unity uses the
        /// project's own quality levels.
        /// </summary>
        public static string[] names => new[] { "Fastest", "Fast", "Simple", "Good", "Beautiful", "Fantastic" };
        public static int GetQualityLevel() => s_Level;
        public static void SetQualityLevel(int index) => SetQualityLevel(index, true);
        public static void SetQualityLevel(int index, bool applyExpensiveChanges) => s_Level = Mathf.Clamp(index, 0, names.Length - 1);
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
        {
            // No movie is played; the path is printed and true is returned.
            Console.Out.WriteLine("PlayFullScreenMovie " + path);
            return true;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; }

        public static void Log(object message) => Write("Log", message);
        public static void Log(object message, Object context) => Write("Log", message);
        public static void LogWarning(object message) => Write("Warning", message);
        public static void LogWarning(object message, Object context) => Write("Warning", message);
        public static void LogError(object message) { Write("Error", message); Engine.Errors.Add(Convert.ToString(message)); }
        public static void LogError(object message, Object context) => LogError(message);
        public static void LogException(Exception exception) { Write("Exception", exception); Engine.Errors.Add(exception.ToString()); }
        public static void LogException(Exception exception, Object context) => LogException(exception);
        /// <summary>
        /// Nothing is drawn, unlike Unity, which shows the line in the Scene view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

        static void Write(string kind, object message) => Console.Error.WriteLine("[" + kind + "] " + message);
    }

    // Xorshift generator: the seed is the generator state, so reading it after draws gives a new value, as in Unity.
    public static class Random
    {
        static uint s_State = (uint)DateTime.Now.Ticks | 1u;

        public static int seed
        {
            get => (int)s_State;
            set => s_State = value == 0 ? 0x9E3779B9u : (uint)value;
        }

        static uint Next()
        {
            uint x = s_State;
            x ^= x << 13;
            x ^= x >> 17;
            x ^= x << 5;
            return s_State = x;
        }

        public static float value => (Next() >> 8) / (float)0xFFFFFF;
        public static float Range(float min, float max) => min + value * (max - min);
        public static int Range(int min, int max) => max <= min ? min : min + (int)(Next() % (uint)(max - min));
    }
}
