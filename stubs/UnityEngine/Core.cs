// Stand-in for UnityEngine's static services: Time, Debug, Application, Screen, SystemInfo, Input,
// PlayerPrefs (a file in persistentDataPath), Resources, yield instructions and attributes.
// Settings are read from environment variables (see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => 1f / 60f;
    }

    public static class Debug
    {
        public static void Log(object message) => Player.Log(message?.ToString());
        public static void LogError(object message) => Player.Log("[error] " + message);

        public static void LogException(Exception e)
        {
            var where = (e.StackTrace ?? string.Empty).Split('\n').Take(3).Select(l => l.Trim());
            LogError($"{e.GetType().Name}: {e.Message} {string.Join(" ", where)}");
        }
    }

    public enum RuntimePlatform { IPhonePlayer, Android, LinuxPlayer }

    public static class Application
    {
        public static RuntimePlatform platform =>
            Enum.TryParse(Environment.GetEnvironmentVariable("UNITY_PLATFORM"), out RuntimePlatform p) ? p : RuntimePlatform.LinuxPlayer;

        public static int targetFrameRate { get; set; }
        public static bool runInBackground { get; set; }

        public static string persistentDataPath
        {
            get
            {
                var path = Path.GetFullPath(Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH") ?? "save");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void Quit() => Engine.quitRequested = true;
        public static void CancelQuit() => Engine.quitRequested = false;
        public static void OpenURL(string url) => Player.Log("[url] " + url);
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }
        internal const float width = 1920, height = 1080;
    }

    public static class SystemInfo
    {
        public static string deviceModel => Environment.GetEnvironmentVariable("UNITY_DEVICE_MODEL") ?? "PC";
    }

    public enum KeyCode { Escape }

    public enum TouchPhase { Moved }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    /// <summary>Input as the player sets it for the current frame.</summary>
    public static class Input
    {
        internal static bool mouseDown, mouseHeld;
        internal static Vector3 mouse;
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static float scroll;
        internal static Touch[] touches = new Touch[0];

        public static bool backButtonLeavesApp { get; set; }
        public static Vector3 mousePosition => mouse;
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static bool GetMouseButton(int button) => button == 0 && mouseHeld;
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static float GetAxis(string axisName) => axisName == "Mouse ScrollWheel" ? scroll : 0;

        internal static void EndFrame()
        {
            mouseDown = false;
            keys.Clear();
            scroll = 0;
        }
    }

    /// <summary>Player preferences, written to a JSON file in persistentDataPath on every Set.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, object> data;
        private static string loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        private static Dictionary<string, object> Data
        {
            get
            {
                if (data != null && loadedFrom == FilePath) return data;
                loadedFrom = FilePath;
                data = new Dictionary<string, object>();
                if (!File.Exists(loadedFrom)) return data;
                var root = JsonDocument.Parse(File.ReadAllText(loadedFrom)).RootElement;
                foreach (var p in root.GetProperty("ints").EnumerateObject()) data[p.Name] = p.Value.GetInt32();
                foreach (var p in root.GetProperty("floats").EnumerateObject()) data[p.Name] = p.Value.GetSingle();
                foreach (var p in root.GetProperty("strings").EnumerateObject()) data[p.Name] = p.Value.GetString();
                return data;
            }
        }

        internal static void Forget() => data = null;

        private static void Set(string key, object value)
        {
            Data[key] = value;
            Save();
        }

        private static void Save()
        {
            var file = new Dictionary<string, Dictionary<string, object>>
            {
                ["ints"] = Data.Where(p => p.Value is int).ToDictionary(p => p.Key, p => p.Value),
                ["floats"] = Data.Where(p => p.Value is float).ToDictionary(p => p.Key, p => p.Value),
                ["strings"] = Data.Where(p => p.Value is string).ToDictionary(p => p.Key, p => p.Value),
            };
            File.WriteAllText(FilePath, JsonSerializer.Serialize(file, new JsonSerializerOptions { WriteIndented = true, Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping }));
        }

        private static T Get<T>(string key, T defaultValue) => Data.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public static int GetInt(string key) => Get(key, 0);
        public static int GetInt(string key, int defaultValue) => Get(key, defaultValue);
        public static void SetInt(string key, int value) => Set(key, value);
        public static float GetFloat(string key, float defaultValue) => Get(key, defaultValue);
        public static void SetFloat(string key, float value) => Set(key, value);
        public static string GetString(string key) => Get(key, string.Empty);
        public static string GetString(string key, string defaultValue) => Get(key, defaultValue);
        public static void SetString(string key, string value) => Set(key, value ?? string.Empty);

        public static void DeleteAll()
        {
            Data.Clear();
            Save();
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<(Type, string), Object> assets = new Dictionary<(Type, string), Object>();

        static Resources() => Engine.Reset += assets.Clear;

        /// <summary>
        /// TextAsset from Resources/PATH.json, a prefab the start registered for PATH, or a blank
        /// placeholder asset (sprite, texture, clip) named after PATH.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".json");
                return File.Exists(file) ? (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) } : null;
            }
            if (typeof(T) == typeof(GameObject) || typeof(Component).IsAssignableFrom(typeof(T)))
            {
                var prefab = Engine.Prefab(path);
                if (prefab == null) return null;
                return typeof(T) == typeof(GameObject) ? (T)(Object)prefab : prefab.GetComponent<T>();
            }
            if (!assets.TryGetValue((typeof(T), path), out var asset))
            {
                asset = (Object)Activator.CreateInstance(typeof(T), true);
                asset.name = Path.GetFileName(path);
                asset.assetPath = path;
                assets[(typeof(T), path)] = asset;
            }
            return (T)asset;
        }
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    public sealed class WaitUntil
    {
        internal readonly Func<bool> predicate;
        public WaitUntil(Func<bool> predicate) => this.predicate = predicate;
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string scene;
        public bool allowSceneActivation { get; set; } = true;
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public readonly Type m_Type0;
        public RequireComponent(Type requiredComponent) => m_Type0 = requiredComponent;
    }
}
