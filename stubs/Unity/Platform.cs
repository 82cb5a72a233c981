// Stand-in for Unity's platform classes (not Unity): a plain stand-in for Input, Screen, Application,
// Handheld, Debug and PlayerPrefs, plus the KeyCode, NetworkReachability and RuntimePlatform enums.
// Input is fed by the host through stand-in-only setters; PlayerPrefs can be kept in a JSON file
// (stand-in-only PlayerPrefs.FilePath); device effects print "[device] ..." lines to stdout.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    public enum KeyCode
    {
        Backspace = 8
    }

    public enum NetworkReachability
    {
        NotReachable = 0,
        ReachableViaLocalAreaNetwork = 2
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        IPhonePlayer = 8,
        Android = 11
    }

    /// <summary>Mouse button 0 (the touch) and key releases, as set by the host for the next frame.</summary>
    public static class Input
    {
        static bool pendingHeld;
        static bool pendingDown;
        static bool pendingUp;
        static Vector3 pendingPosition;
        static HashSet<KeyCode> pendingKeysUp = new HashSet<KeyCode>();

        static bool held;
        static bool down;
        static bool up;
        static Vector3 position;
        static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();

        /// <summary>
        /// Stand-in-only. The state applies from the next frame on: GetMouseButtonDown(0) is true in
        /// the first frame held, GetMouseButtonUp(0) in the first frame released (a press and release
        /// between two frames give both in that frame).
        /// </summary>
        public static void SetMouse(bool held, Vector3 position)
        {
            if (held && !pendingHeld)
            {
                pendingDown = true;
            }
            if (!held && pendingHeld)
            {
                pendingUp = true;
            }
            pendingHeld = held;
            pendingPosition = position;
        }

        /// <summary>Stand-in-only: GetKeyUp(key) is true during the next frame only.</summary>
        public static void SetKeyUp(KeyCode key)
        {
            pendingKeysUp.Add(key);
        }

        internal static void BeginFrame()
        {
            held = pendingHeld;
            down = pendingDown;
            up = pendingUp;
            pendingDown = false;
            pendingUp = false;
            position = pendingPosition;
            keysUp = pendingKeysUp;
            pendingKeysUp = new HashSet<KeyCode>();
        }

        internal static void ResetState()
        {
            pendingHeld = pendingDown = pendingUp = false;
            held = down = up = false;
            pendingPosition = position = Vector3.zero;
            pendingKeysUp = new HashSet<KeyCode>();
            keysUp = new HashSet<KeyCode>();
        }

        public static Vector3 mousePosition => position;

        public static bool GetMouseButton(int button) => button == 0 && held;
        public static bool GetMouseButtonDown(int button) => button == 0 && down;
        public static bool GetMouseButtonUp(int button) => button == 0 && up;

        public static bool GetKeyUp(KeyCode key) => keysUp.Contains(key);
    }

    /// <summary>Width and height default to 1080 x 1920 and are settable by the host.</summary>
    public static class Screen
    {
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;

        internal static void ResetState()
        {
            width = 1080;
            height = 1920;
        }
    }

    public static class Application
    {
        const string DefaultIdentifier = "com.example.ringgame";

        public static int targetFrameRate { get; set; } = -1;
        public static bool isEditor => false;
        public static RuntimePlatform platform => RuntimePlatform.Android;

        /// <summary>Settable in the stand-in.</summary>
        public static string identifier { get; set; } = DefaultIdentifier;

        /// <summary>Settable in the stand-in; reachable by default.</summary>
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void OpenURL(string url)
        {
            Console.WriteLine("[device] open url " + url);
        }

        internal static void ResetState()
        {
            targetFrameRate = -1;
            identifier = DefaultIdentifier;
            internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            Console.WriteLine("[device] vibrate");
        }
    }

    public interface ILogger
    {
        bool logEnabled { get; set; }
    }

    public sealed class Logger : ILogger
    {
        public bool logEnabled { get; set; } = true;
    }

    /// <summary>Writes to stderr while Debug.unityLogger.logEnabled is true.</summary>
    public static class Debug
    {
        public static ILogger unityLogger { get; } = new Logger();

        static void Write(string prefix, object message)
        {
            if (unityLogger.logEnabled)
            {
                Console.Error.WriteLine(prefix + (message == null ? "Null" : message.ToString()));
            }
        }

        public static void Log(object message) => Write(string.Empty, message);
        public static void LogWarning(object message) => Write("Warning: ", message);
        public static void LogError(object message) => Write("Error: ", message);
    }

    /// <summary>
    /// Typed key/value store. In memory while FilePath is null; with a FilePath every change is
    /// written to that JSON file, and setting FilePath loads the file if it exists.
    /// </summary>
    public static class PlayerPrefs
    {
        sealed class Store
        {
            public Dictionary<string, int> ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> floats { get; set; } = new Dictionary<string, float>();
            public Dictionary<string, string> strings { get; set; } = new Dictionary<string, string>();
        }

        static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions
        {
            WriteIndented = true,
            NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
        };

        static Store store = new Store();
        static string filePath;

        /// <summary>Stand-in-only: the JSON file holding the prefs (null = memory only).</summary>
        public static string FilePath
        {
            get => filePath;
            set
            {
                filePath = value;
                store = new Store();
                if (value != null && File.Exists(value))
                {
                    try
                    {
                        store = JsonSerializer.Deserialize<Store>(File.ReadAllText(value), jsonOptions) ?? new Store();
                        store.ints ??= new Dictionary<string, int>();
                        store.floats ??= new Dictionary<string, float>();
                        store.strings ??= new Dictionary<string, string>();
                    }
                    catch (JsonException e)
                    {
                        Console.Error.WriteLine("PlayerPrefs: cannot read " + value + ": " + e.Message);
                        store = new Store();
                    }
                }
            }
        }

        internal static void ResetState()
        {
            filePath = null;
            store = new Store();
        }

        static void Remove(string key)
        {
            store.ints.Remove(key);
            store.floats.Remove(key);
            store.strings.Remove(key);
        }

        public static void SetInt(string key, int value)
        {
            Remove(key);
            store.ints[key] = value;
            Save();
        }

        public static int GetInt(string key, int defaultValue = 0) =>
            store.ints.TryGetValue(key, out int v) ? v : defaultValue;

        public static void SetString(string key, string value)
        {
            Remove(key);
            store.strings[key] = value ?? string.Empty;
            Save();
        }

        public static string GetString(string key, string defaultValue = "") =>
            store.strings.TryGetValue(key, out string v) ? v : defaultValue;

        public static void Save()
        {
            if (filePath == null)
            {
                return;
            }
            string directory = Path.GetDirectoryName(Path.GetFullPath(filePath));
            if (!string.IsNullOrEmpty(directory))
            {
                Directory.CreateDirectory(directory);
            }
            File.WriteAllText(filePath, JsonSerializer.Serialize(store, jsonOptions));
        }
    }
}
