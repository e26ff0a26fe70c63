// Stand-in for the Unity engine (UnityEngine): the platform side: Time, Input (touches and orientation fed by the
// host), Screen, Application (persistentDataPath from a setting), PlayerPrefs (a file under it), Debug (console).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Reset()
        {
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            unscaledTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public enum TouchPhase
    {
        /// <summary>
        /// Unity's TouchPhase also has Moved, Stationary, Ended and Canceled; this stub defines
        /// only Began.
        /// </summary>
        Began
    }

    public struct Touch
    {
        /// <summary>
        /// Unity's Touch carries more data, such as deltaPosition and tapCount; this stub keeps
        /// only finger id, position and phase.
        /// </summary>
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum DeviceOrientation
    {
        /// <summary>
        /// Only two of Unity's orientations exist here, so portrait, face-up, face-down and Unknown
        /// cannot be reported.
        /// </summary>
        LandscapeLeft,
        LandscapeRight
    }

    public static class Input
    {
        static Touch[] s_Touches = new Touch[0];

        // Touches of the current frame (set by Host.Step from what the host fed).
        internal static void SetFrameTouches(Touch[] touches)
        {
            s_Touches = touches ?? new Touch[0];
        }

        public static int touchCount
        {
            get { return s_Touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return s_Touches[index];
        }

        // Set by the host; a landscape game held the usual way.
        public static DeviceOrientation deviceOrientation { get; set; } = DeviceOrientation.LandscapeLeft;

        internal static void Reset()
        {
            s_Touches = new Touch[0];
            deviceOrientation = DeviceOrientation.LandscapeLeft;
        }
    }

    public struct Resolution
    {
        public int width { get; set; }
        public int height { get; set; }
        public int refreshRate { get; set; }
    }

    public static class Screen
    {
        // Settable by the host (a phone held in landscape by default).
        public static int width { get; set; } = 1280;
        /// <summary>
        /// Unlike Unity, where the screen size is read-only and comes from the device, the host
        /// sets it here.
        /// </summary>
        public static int height { get; set; } = 720;

        public static Resolution currentResolution
        {
            // The refresh rate is fixed at 60 whatever the display, where Unity reports the
            // display's own rate.
            get { return new Resolution { width = width, height = height, refreshRate = 60 }; }
        }

        internal static void Reset()
        {
            width = 1280;
            height = 720;
        }
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        WP8Player = 20
    }

    public enum SystemLanguage
    {
        English = 10,
        French = 14
    }

    public static class Application
    {
        static string s_PersistentDataPath;

        // Settable by the host or a test.
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        /// <summary>
        /// Unity's systemLanguage is read-only and reflects the device language; here it stays
        /// English unless set.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;

        // The save folder: set by the host or a test, else $FITFLAP_SAVE_DIR, else ./saves; created on first use.
        public static string persistentDataPath
        {
            get
            {
                string path = s_PersistentDataPath;
                if (string.IsNullOrEmpty(path))
                    path = Environment.GetEnvironmentVariable("FITFLAP_SAVE_DIR");
                if (string.IsNullOrEmpty(path))
                    path = Path.Combine(Directory.GetCurrentDirectory(), "saves");
                path = Path.GetFullPath(path);
                Directory.CreateDirectory(path);
                return path;
            }
            set { s_PersistentDataPath = value; }
        }

        // The last URL the game asked to open (stand-in only).
        public static string LastOpenedURL { get; private set; }

        // Whether the game asked to quit (stand-in only).
        public static bool QuitRequested { get; private set; }

        public static void OpenURL(string url)
        {
            // Unlike Unity, nothing is opened; the URL is only recorded and logged.
            LastOpenedURL = url;
            Debug.Log("[Application] OpenURL " + url);
        }

        public static void Quit()
        {
            // Unlike Unity, the program keeps running; only a flag is set and a line logged.
            QuitRequested = true;
            Debug.Log("[Application] Quit");
        }

        internal static void Reset()
        {
            LastOpenedURL = null;
            QuitRequested = false;
        }
    }

    // Kept in the file PlayerPrefs.txt of Application.persistentDataPath, written on every change.
    public static class PlayerPrefs
    {
        static Dictionary<string, object> s_Values;
        static string s_File;

        static Dictionary<string, object> Values
        {
            get
            {
                string file = Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");
                if (s_Values == null || s_File != file)
                {
                    s_File = file;
                    s_Values = new Dictionary<string, object>();
                    if (File.Exists(file))
                        foreach (string line in File.ReadAllLines(file))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length != 3)
                                continue;
                            string key = Uri.UnescapeDataString(parts[1]);
                            string text = Uri.UnescapeDataString(parts[2]);
                            if (parts[0] == "i")
                                s_Values[key] = int.Parse(text, CultureInfo.InvariantCulture);
                            else if (parts[0] == "f")
                                s_Values[key] = float.Parse(text, CultureInfo.InvariantCulture);
                            else
                                s_Values[key] = text;
                        }
                }
                return s_Values;
            }
        }

        public static void SetFloat(string key, float value) { Values[key] = value; Save(); }
        public static void SetString(string key, string value) { Values[key] = value ?? ""; Save(); }

        public static float GetFloat(string key, float defaultValue) { return Values.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue) { return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }

        public static void Save()
        {
            StringBuilder text = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in Values)
            {
                string kind = pair.Value is int ? "i" : pair.Value is float ? "f" : "s";
                string value = pair.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(pair.Value, CultureInfo.InvariantCulture);
                text.Append(kind).Append('\t').Append(Uri.EscapeDataString(pair.Key)).Append('\t').Append(Uri.EscapeDataString(value)).Append('\n');
            }
            File.WriteAllText(s_File, text.ToString());
        }

        // Forgets the cache so the next call reads the file again.
        internal static void Reset()
        {
            s_Values = null;
            s_File = null;
        }
    }

    public static class Debug
    {
        public static bool isDebugBuild { get; set; }

        public static void Log(object message) { Console.WriteLine(Text(message)); }
        public static void LogError(object message) { Console.WriteLine("[Error] " + Text(message)); }
        public static void LogException(Exception exception) { Console.WriteLine("[Exception] " + exception); }

        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
