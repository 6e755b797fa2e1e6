// Stand-in for Unity's host facts (UnityEngine): Application, Screen, Time, Debug, settings, attributes, yield instructions.
using System;
using System.Collections;
using System.IO;

namespace UnityEngine
{
    public enum RuntimePlatform { Android = 11 }
    public enum ScreenOrientation { Portrait = 1 }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Application
    {
        /// <summary>
        /// This is always Android in this stub, while Unity reports the platform the player
        /// actually runs on.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate = -1;

        // From PERSISTENT_DATA_PATH, else ./PersistentData; made when missing.
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(p)) p = Path.Combine(Directory.GetCurrentDirectory(), "PersistentData");
                Directory.CreateDirectory(p);
                return p;
            }
        }

        /// <summary>
        /// This only raises QuitRequested for the host to read, while Unity's Quit ends the player.
        /// </summary>
        public static void Quit() => EngineLoop.QuitRequested = true;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is a fixed 1080 by 2248 pixels here, while Unity gives the real screen size.
        /// </summary>
        public static int width => 1080;
        public static int height => 2248;
        public static ScreenOrientation orientation = ScreenOrientation.Portrait;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }

    public static class QualitySettings
    {
        public static int vSyncCount = 1;
    }

    // Frames are 1/60 s; deltaTime is that times timeScale.
    public static class Time
    {
        const double Frame = 1.0 / 60;
        internal static double t, ut;
        public static float timeScale = 1;
        public static float deltaTime { get; private set; } = (float)Frame;
        public static float unscaledDeltaTime => (float)Frame;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            deltaTime = (float)(Frame * timeScale);
            t += Frame * timeScale;
            ut += Frame;
            frameCount++;
        }

        internal static void Reset()
        {
            t = ut = 0;
            frameCount = 0;
            timeScale = 1;
            deltaTime = (float)Frame;
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);

        // An exception thrown by a script: one line out, the trace to standard error; the frame goes on, as in Unity.
        internal static void Exception(Exception e)
        {
            Console.WriteLine("Exception: " + e.GetType().Name + ": " + e.Message);
            Console.Error.WriteLine(e);
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public class WaitForSecondsRealtime
    {
        internal readonly float seconds;
        public WaitForSecondsRealtime(float time) { seconds = time; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal string name;
        internal IEnumerator routine;
        internal object wait;
        internal int frame;
        internal double due;
        internal bool done;
    }

    /// <summary>
    /// These attributes drop their arguments. Unity's keep them for the inspector, as
    /// HeaderAttribute.header and RangeAttribute.min and max.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Method)] public class RuntimeInitializeOnLoadMethodAttribute : Attribute { }
}
