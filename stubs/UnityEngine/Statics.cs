// Stand-in for the Unity engine's static services (plain, no rendering/physics): Time, Input, Screen, Application, Debug, PlayerPrefs, QualitySettings, Resources, attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static partial class Time
    {
        private static float _deltaTime;
        internal static float _fixedAccumulator;
        public static float time { get; private set; }
        public static float deltaTime => inFixedTimeStep ? fixedDeltaTime : _deltaTime;
        public static float unscaledDeltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
        public static int frameCount { get; private set; }
        public static bool inFixedTimeStep { get; internal set; }

        internal static void Advance(float dt)
        {
            unscaledDeltaTime = dt;
            _deltaTime = dt * timeScale;
            time += _deltaTime;
            frameCount++;
        }

        internal static void ResetState()
        {
            time = _deltaTime = unscaledDeltaTime = _fixedAccumulator = 0f;
            fixedDeltaTime = 0.02f;
            timeScale = 1f;
            frameCount = 0;
            inFixedTimeStep = false;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Delete = 127, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }

    public partial struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static partial class Input
    {
        private static readonly HashSet<int> _buttons = new HashSet<int>(), _buttonsDown = new HashSet<int>(), _buttonsUp = new HashSet<int>();
        private static readonly HashSet<KeyCode> _keys = new HashSet<KeyCode>(), _keysDown = new HashSet<KeyCode>(), _keysUp = new HashSet<KeyCode>();
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        private static Touch[] _touches = new Touch[0];

        public static Vector3 mousePosition { get; private set; }
        public static int touchCount => _touches.Length;
        public static Touch GetTouch(int index) => _touches[index];
        public static bool GetMouseButton(int button) => _buttons.Contains(button);
        public static bool GetMouseButtonDown(int button) => _buttonsDown.Contains(button);
        public static bool GetMouseButtonUp(int button) => _buttonsUp.Contains(button);
        public static bool GetKey(KeyCode key) => _keys.Contains(key);
        public static bool GetKeyDown(KeyCode key) => _keysDown.Contains(key);
        public static bool GetKeyUp(KeyCode key) => _keysUp.Contains(key);
        public static float GetAxis(string axisName) => _axes.TryGetValue(axisName, out var v) ? v : 0f;

        public static void SetMousePosition(Vector3 position) => mousePosition = position;
        public static void PressMouseButton(int button) { if (_buttons.Add(button)) _buttonsDown.Add(button); }
        public static void ReleaseMouseButton(int button) { if (_buttons.Remove(button)) _buttonsUp.Add(button); }
        public static void PressKey(KeyCode key) { if (_keys.Add(key)) _keysDown.Add(key); }
        public static void ReleaseKey(KeyCode key) { if (_keys.Remove(key)) _keysUp.Add(key); }
        public static void SetAxis(string axisName, float value) => _axes[axisName] = value;
        public static void SetTouches(params Touch[] touches) => _touches = touches ?? new Touch[0];

        internal static void EndFrame()
        {
            _buttonsDown.Clear(); _buttonsUp.Clear(); _keysDown.Clear(); _keysUp.Clear();
        }

        internal static void ResetState()
        {
            EndFrame();
            _buttons.Clear(); _keys.Clear(); _axes.Clear();
            _touches = new Touch[0];
            mousePosition = Vector3.zero;
        }
    }

    public static partial class Screen
    {
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        /// <summary>
        /// Only stores the size; fullscreen is ignored.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen) { Screen.width = width; Screen.height = height; }
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static partial class Application
    {
        private static string _persistentDataPath, _streamingAssetsPath;
        public static readonly List<string> OpenedUrls = new List<string>();
        /// <summary>
        /// Always false here, while Unity gives true inside the editor.
        /// </summary>
        public static bool isEditor => false;
        public static bool QuitRequested { get; private set; }

        /// <summary>
        /// Chosen from the host operating system and limited to the three desktop players, unlike
        /// Unity, which reports the platform being run.
        /// </summary>
        public static RuntimePlatform platform =>
            RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;

        public static string persistentDataPath
        {
            get
            {
                var path = _persistentDataPath ?? Environment.GetEnvironmentVariable("TELTEZO_PERSISTENT_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "TelteZo");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string streamingAssetsPath
        {
            get
            {
                var path = _streamingAssetsPath ?? Environment.GetEnvironmentVariable("TELTEZO_STREAMING_ASSETS_PATH");
                return string.IsNullOrEmpty(path) ? Path.Combine(AppContext.BaseDirectory, "StreamingAssets") : path;
            }
        }

        public static void SetDataPaths(string persistentDataPath, string streamingAssetsPath)
        {
            _persistentDataPath = persistentDataPath;
            _streamingAssetsPath = streamingAssetsPath;
            PlayerPrefs.ResetState();
        }

        /// <summary>
        /// Records the link instead of opening it.
        /// </summary>
        public static void OpenURL(string url) => OpenedUrls.Add(url);

        /// <summary>
        /// Saves preferences and raises a flag; unlike Unity, the process keeps running.
        /// </summary>
        public static void Quit()
        {
            PlayerPrefs.Save();
            QuitRequested = true;
        }

        internal static void ResetState()
        {
            OpenedUrls.Clear();
            QuitRequested = false;
        }
    }

    public static partial class Debug
    {
        public static readonly List<string> Messages = new List<string>();

        private static void Write(string level, object message)
        {
            var text = level + message;
            lock (Messages) Messages.Add(text);
            Console.Error.WriteLine(text);
        }

        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception) => Write("Exception: ", exception);
        internal static void ResetState() { lock (Messages) Messages.Clear(); }
    }

    public static partial class PlayerPrefs
    {
        private static Dictionary<string, object> _values;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

        private static Dictionary<string, object> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = new Dictionary<string, object>();
                if (!File.Exists(FilePath)) return _values;
                foreach (var parts in File.ReadAllLines(FilePath).Select(l => l.Split(' ')).Where(p => p.Length == 3))
                {
                    var key = Uri.UnescapeDataString(parts[1]);
                    var value = Uri.UnescapeDataString(parts[2]);
                    _values[key] = parts[0] == "i" ? int.Parse(value) : parts[0] == "f" ? float.Parse(value, System.Globalization.CultureInfo.InvariantCulture) : (object)value;
                }
                return _values;
            }
        }

        private static void Set(string key, object value)
        {
            Values[key] = value;
            // Every change is written to the file at once, whereas Unity writes preferences on
            // Save or on quit.
            Save();
        }

        private static T Get<T>(string key, T defaultValue) => Values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value ?? "");
        public static void DeleteKey(string key) { Values.Remove(key); Save(); }
        public static void DeleteAll() { Values.Clear(); Save(); }

        public static void Save()
        {
            var lines = Values.Select(p => (p.Value is int ? "i " : p.Value is float ? "f " : "s ") + Uri.EscapeDataString(p.Key) + " "
                + Uri.EscapeDataString(p.Value is float f ? f.ToString("R", System.Globalization.CultureInfo.InvariantCulture) : p.Value.ToString()));
            File.WriteAllLines(FilePath, lines);
        }

        internal static void ResetState() => _values = null;
    }

    public static partial class QualitySettings
    {
        /// <summary>The chosen level is kept in PlayerPrefs under "UnityGraphicsQuality", as the engine keeps it; 3 until one is chosen.</summary>
        public static int GetQualityLevel() => PlayerPrefs.GetInt("UnityGraphicsQuality", 3);
        /// <summary>
        /// Only stores the index; no rendering setting changes, unlike Unity.
        /// </summary>
        public static void SetQualityLevel(int index, bool applyExpensiveChanges = true) => PlayerPrefs.SetInt("UnityGraphicsQuality", index);
    }

    public static partial class Resources
    {
        private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        public static void Register(string path, Object asset) => _assets[Normalize(path)] = asset;

        public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
        public static Object Load(string path) => Load(path, typeof(Object));

        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = Normalize(path);
            if (_assets.TryGetValue(key, out var asset) && systemTypeInstance.IsInstanceOfType(asset)) return asset;
            var name = key.Split('/').Last();
            // A missing path yields a new empty asset, cached under that path, where Unity's Load
            // returns null.
            asset = systemTypeInstance == typeof(GameObject) || systemTypeInstance == typeof(Object)
                ? EngineLoop.NewPrefab(name)
                : systemTypeInstance == typeof(Texture2D) ? new Texture2D(1, 1) : (Object)Activator.CreateInstance(systemTypeInstance, true);
            asset.name = name;
            return _assets[key] = asset;
        }

        private static string Normalize(string path) => path.Replace('\\', '/');
        internal static void ResetState() => _assets.Clear();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed partial class RangeAttribute : Attribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }

    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public partial class HeaderAttribute : Attribute
    {
        public readonly string header;
        public HeaderAttribute(string header) { this.header = header; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed partial class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed partial class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}
