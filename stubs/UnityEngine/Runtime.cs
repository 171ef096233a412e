// Stand-in for the Unity engine (not Unity itself): time, input, log, application, PlayerPrefs,
// camera and Resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace UnityEngine
{
    // Scaled by timeScale: 0 stops both.
    public static class Time
    {
        public static float timeScale = 1;
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
    }

    public enum KeyCode
    {
        Space, UpArrow, DownArrow, LeftArrow, RightArrow, K, T
    }

    // A key or button is down for the one frame that the example pressed it in.
    public static class Input
    {
        internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
        internal static readonly HashSet<int> buttons = new HashSet<int>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static bool GetMouseButtonDown(int button) => buttons.Contains(button);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message) => Console.WriteLine("Error: " + message);
    }

    public static class Application
    {
        public static void Quit() => Engine.QuitRequested = true;
    }

    // Kept in a file, so that values survive a restart.
    public static class PlayerPrefs
    {
        /// <summary>
        /// Values go to a text file beside the program, not to Unity's per-platform store. SetFloat
        /// changes only memory until Save is called.
        /// </summary>
        static string path = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.txt");
        static Dictionary<string, float> values;

        public static string FilePath
        {
            get => path;
            set
            {
                path = value;
                values = null;
            }
        }

        static Dictionary<string, float> Values => values ??= File.Exists(path)
            ? File.ReadAllLines(path).Select(l => l.Split('=')).ToDictionary(p => p[0], p => float.Parse(p[1], CultureInfo.InvariantCulture))
            : new Dictionary<string, float>();

        public static float GetFloat(string key, float defaultValue) => Values.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetFloat(string key, float value) => Values[key] = value;
        public static void Save() => File.WriteAllLines(path, Values.Select(p => p.Key + "=" + p.Value.ToString("R", CultureInfo.InvariantCulture)));
    }

    // Screen coordinates are taken as world ones.
    public class Camera : Component
    {
        public static Camera main => Engine.Live().OfType<Camera>().FirstOrDefault(c => c.CompareTag("MainCamera"));
        /// <summary>
        /// The point is returned unchanged. Unity maps it through the camera's projection and
        /// position.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 position) => position;
    }

    public static class Resources
    {
        static readonly JsonSerializerOptions json = new JsonSerializerOptions { IncludeFields = true, Converters = { new JsonStringEnumConverter() } };

        // A registered prefab first; else Resources/path.png, .wav or .json beside the program.
        public static T Load<T>(string path) where T : Object
        {
            if (Engine.prefabs.TryGetValue(path, out var prefab))
                return prefab as T ?? prefab.GetComponent<T>();
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            Object asset = null;
            if (typeof(T) == typeof(Sprite) && File.Exists(file + ".png"))
                asset = new Sprite();
            else if (typeof(T) == typeof(AudioClip) && File.Exists(file + ".wav"))
                asset = new AudioClip();
            else if (typeof(ScriptableObject).IsAssignableFrom(typeof(T)) && File.Exists(file + ".json"))
                asset = (Object)JsonSerializer.Deserialize(File.ReadAllText(file + ".json"), typeof(T), json);
            if (asset != null)
                asset.name = Path.GetFileName(path);
            return (T)asset;
        }
    }
}
