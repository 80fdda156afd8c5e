// Stand-in for Unity's Time, Debug, Application, PlayerPrefs, Resources, JsonUtility and the legacy Input: simulated clock, console log, files under the data paths.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        /// <summary>
        /// This follows the simulated unscaled clock that Advance moves. In Unity it reads real
        /// wall-clock time whether or not frames run.
        /// </summary>
        public static float realtimeSinceStartup => unscaledTime;
        public static int frameCount { get; private set; }
        public static float timeScale { get; set; } = 1f;

        internal static void Advance(float seconds)
        {
            frameCount++;
            unscaledDeltaTime = seconds;
            unscaledTime += seconds;
            // deltaTime has no cap here, while Unity limits it to Time.maximumDeltaTime.
            deltaTime = seconds * timeScale;
            time += deltaTime;
        }

        internal static void ResetState()
        {
            deltaTime = 0f;
            unscaledDeltaTime = 0f;
            time = 0f;
            unscaledTime = 0f;
            frameCount = 0;
            timeScale = 1f;
        }
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public static class Debug
    {
        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);

        private static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            switch (type)
            {
                case LogType.Log:
                    Console.Out.WriteLine(text);
                    break;
                case LogType.Warning:
                    Console.Out.WriteLine("Warning: " + text);
                    break;
                default:
                    Console.Error.WriteLine((type == LogType.Exception ? "Exception: " : "Error: ") + text);
                    break;
            }
            Application.RaiseLog(text, type);
        }
    }

    public enum SystemLanguage
    {
        Afrikaans = 0,
        Arabic = 1,
        Basque = 2,
        Belarusian = 3,
        Bulgarian = 4,
        Catalan = 5,
        Chinese = 6,
        Czech = 7,
        Danish = 8,
        Dutch = 9,
        English = 10,
        Estonian = 11,
        Faroese = 12,
        Finnish = 13,
        French = 14,
        German = 15,
        Greek = 16,
        Hebrew = 17,
        Hungarian = 18,
        Icelandic = 19,
        Indonesian = 20,
        Italian = 21,
        Japanese = 22,
        Korean = 23,
        Latvian = 24,
        Lithuanian = 25,
        Norwegian = 26,
        Polish = 27,
        Portuguese = 28,
        Romanian = 29,
        Russian = 30,
        SerboCroatian = 31,
        Slovak = 32,
        Slovenian = 33,
        Spanish = 34,
        Swedish = 35,
        Thai = 36,
        Turkish = 37,
        Ukrainian = 38,
        Vietnamese = 39,
        ChineseSimplified = 40,
        ChineseTraditional = 41,
        Hindi = 42,
        Unknown = 43
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        LinuxPlayer = 13
    }

    public static class Application
    {
        public static string version { get; set; } = "1.0.0";
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string dataPath { get; set; }
        public static string persistentDataPath { get; set; }
        public static bool isFocused { get; internal set; } = true;
        public static bool isEditor => false;
        public static RuntimePlatform platform => OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        // The last URL passed to OpenURL (a record for tests; the stand-in opens nothing).
        public static string LastOpenedURL { get; private set; }

        public static event Action quitting;

        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static void Quit()
        {
            EngineHost.RequestQuit();
        }

        public static void Quit(int exitCode)
        {
            // exitCode is ignored here. In Unity it becomes the process exit code on platforms
            // that support one.
            EngineHost.RequestQuit();
        }

        public static void OpenURL(string url)
        {
            LastOpenedURL = url;
            Debug.Log("OpenURL: " + url);
        }

        internal static void RaiseQuitting()
        {
            try
            {
                quitting?.Invoke();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        internal static void RaiseLog(string text, LogType type)
        {
            // The stack trace argument is always an empty string here, where Unity passes the
            // captured trace.
            logMessageReceived?.Invoke(text, "", type);
        }

        internal static void ResetState()
        {
            isFocused = true;
            LastOpenedURL = null;
            quitting = null;
        }
    }

    // Keys and values in PlayerPrefs.json under persistentDataPath, written through on every change.
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> _values;
        private static string _loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath ?? ".", "PlayerPrefs.json");

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values == null || _loadedFrom != FilePath)
                {
                    _loadedFrom = FilePath;
                    _values = File.Exists(_loadedFrom)
                        ? JsonConvert.DeserializeObject<Dictionary<string, object>>(File.ReadAllText(_loadedFrom)) ?? new Dictionary<string, object>()
                        : new Dictionary<string, object>();
                }
                return _values;
            }
        }

        internal static void ResetState()
        {
            _values = null;
            _loadedFrom = null;
        }

        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out object v) && (v is double || v is float) ? Convert.ToSingle(v, CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out object v) && v is string s ? s : defaultValue;
        }

        public static void DeleteKey(string key)
        {
            if (Values.Remove(key))
            {
                Save();
            }
        }

        public static void Save()
        {
            string path = FilePath;
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(path)));
            File.WriteAllText(path, JsonConvert.SerializeObject(Values, Formatting.Indented));
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            Save();
        }
    }

    public static class Resources
    {
        // An asset document at <dataPath>/Resources/<path>.json; null when there is none.
        public static T Load<T>(string path) where T : Object
        {
            return Load(path, typeof(T)) as T;
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return StandInSerializer.LoadAsset("Resources/" + path, systemTypeInstance) as Object;
        }
    }

    // Unity's JsonUtility rules: public and [SerializeField] fields, no dictionaries, enums as numbers, no type tags.
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + "'.");
            }
            return JsonConvert.DeserializeObject(json, type, StandInSerializer.JsonUtilitySettings);
        }
    }

    // The legacy input manager: the keys the host holds down (HostHold), by name; the Horizontal axis from left/right or a/d.
    public static class Input
    {
        private static readonly HashSet<string> _held = new HashSet<string>();

        /// <summary>
        /// An unknown key name just gives false here, while Unity throws ArgumentException for it.
        /// </summary>
        public static bool GetKey(string name) => _held.Contains(name);

        public static float GetAxis(string axisName)
        {
            // The axis jumps straight between -1, 0 and 1 with no smoothing, and any other axis
            // name gives 0. Unity's GetAxis eases toward the target and throws ArgumentException
            // for an axis that is not set up.
            return axisName == "Horizontal" ? (GetKey("right") || GetKey("d") ? 1f : 0f) - (GetKey("left") || GetKey("a") ? 1f : 0f) : 0f;
        }

        public static void HostHold(string name, bool held)
        {
            if (held)
            {
                _held.Add(name);
            }
            else
            {
                _held.Remove(name);
            }
        }
    }
}
