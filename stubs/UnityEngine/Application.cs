// Stand-in for UnityEngine.Application, Time, Input, Screen, SleepTimeout and Random (Unity engine).
// Time advances by the frames the host runs; Input and the screen size are set by the host between frames.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    /// <summary>
    /// Engine values come from the host or fixed defaults rather than the device. Only the members
    /// shown exist.
    /// </summary>
    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown,
        Hindi = 43, Malay = 44
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        /// <summary>Raised by Quit; the host ends the program on it.</summary>
        public static event Action quitting;

        private static bool _dispatching;

        /// <summary>The device language: the current UI culture's language.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string english = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ms" ? "Malay"
                    : CultureInfo.CurrentUICulture.Parent.EnglishName;
                SystemLanguage language;
                return Enum.TryParse(english, out language) ? language : SystemLanguage.English;
            }
        }

        public static void OpenURL(string url)
        {
            // Only a console line is written, while Unity opens the address.
            Console.WriteLine("[Application] OpenURL " + url);
        }

        public static void Quit()
        {
            EngineHost.ApplicationQuit();
            if (quitting != null) quitting();
        }

        internal static void Log(string condition, string stackTrace, LogType type)
        {
            if (_dispatching || logMessageReceived == null) return;
            _dispatching = true;
            try { logMessageReceived(condition, stackTrace, type); }
            finally { _dispatching = false; }
        }
    }

    public class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static float fixedDeltaTime = 0.02f;

        internal static void BeginFrame(float frameSeconds)
        {
            deltaTime = frameSeconds * timeScale;
            time += deltaTime;
        }

        internal static void Reset()
        {
            timeScale = 1f;
            deltaTime = 0f;
            time = 0f;
        }
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public class Input
    {
        private static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> heldLastFrame = new HashSet<KeyCode>();
        private static readonly HashSet<KeyCode> frameHeld = new HashSet<KeyCode>();
        private static bool mouseHeld;
        private static bool mouseLastFrame;
        private static bool mouseFrame;

        public static Vector3 mousePosition { get; set; }
        public static Vector3 acceleration { get; set; }

        /// <summary>Host-facing: sets the mouse as the player holds it; the press and release edges show in the next frame.</summary>
        public static void SetMouse(Vector3 position, bool pressed)
        {
            mousePosition = position;
            mouseHeld = pressed;
        }

        /// <summary>Host-facing: holds or lets go of a key.</summary>
        public static void SetKey(KeyCode key, bool pressed)
        {
            if (pressed) held.Add(key);
            else held.Remove(key);
        }

        /// <summary>
        /// Only button 0 can read as pressed, while Unity also reports the right and middle
        /// buttons.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && mouseFrame; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && mouseFrame && !mouseLastFrame; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && !mouseFrame && mouseLastFrame; }
        public static bool GetKey(KeyCode key) { return frameHeld.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return frameHeld.Contains(key) && !heldLastFrame.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return !frameHeld.Contains(key) && heldLastFrame.Contains(key); }

        internal static void BeginFrame()
        {
            mouseFrame = mouseHeld;
            frameHeld.Clear();
            frameHeld.UnionWith(held);
        }

        internal static void EndFrame()
        {
            mouseLastFrame = mouseFrame;
            heldLastFrame.Clear();
            heldLastFrame.UnionWith(frameHeld);
        }

        internal static void Reset()
        {
            held.Clear();
            heldLastFrame.Clear();
            frameHeld.Clear();
            mouseHeld = mouseLastFrame = mouseFrame = false;
            mousePosition = Vector3.zero;
            acceleration = Vector3.zero;
        }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public sealed class Screen
    {
        /// <summary>
        /// These stay 480 by 854 until SetResolution, which ignores fullscreen, while Unity reports
        /// the device's real screen.
        /// </summary>
        public static int width { get; private set; } = 480;
        public static int height { get; private set; } = 854;
        public static int sleepTimeout { get; set; }

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Random
    {
        private static System.Random _random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return maxExclusive <= minInclusive ? minInclusive : _random.Next(minInclusive, maxExclusive);
        }

        public static float Range(float minInclusive, float maxInclusive)
        {
            // NextDouble stays below 1, so maxInclusive itself is never returned, unlike Unity's
            // float Range.
            return minInclusive + (float)_random.NextDouble() * (maxInclusive - minInclusive);
        }
    }
}
