// Stand-in for the Unity engine's runtime services: time, input, screen, camera, settings,
// application paths, logging, JSON, resources, vibration and the serialization attribute.
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float timeScale = 1;
        public static float fixedDeltaTime = 0.02f;
    }

    public enum TouchPhase
    {
        Began,
        Moved,
        Stationary,
        Ended,
        Canceled
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
        public Vector2 deltaPosition;
    }

    public static class Input
    {
        internal static Touch[] touches = new Touch[0];

        public static Vector3 mousePosition { get; internal set; }
        public static int touchCount => touches.Length;

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; } = 750;
        public static int height { get; internal set; } = 1334;
    }

    /// <summary>
    /// Orthographic: the screen's height spans twice orthographicSize world units.
    /// </summary>
    public class Camera : Behaviour
    {
        public Color backgroundColor;
        public float orthographicSize = 5;

        /// <summary>
        /// Takes the first enabled camera whatever its tag; Unity's Camera.main returns only an
        /// enabled camera tagged MainCamera.
        /// </summary>
        public static Camera main => Engine.All<Camera>().FirstOrDefault(c => c && c.enabled);

        float unitsPerPixel => 2 * orthographicSize / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var p = transform.position;
            return new Vector3(p.x + (position.x - Screen.width / 2f) * unitsPerPixel, p.y + (position.y - Screen.height / 2f) * unitsPerPixel, p.z + position.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var p = transform.position;
            return new Vector3(Screen.width / 2f + (position.x - p.x) / unitsPerPixel, Screen.height / 2f + (position.y - p.y) / unitsPerPixel, position.z - p.z);
        }
    }

    /// <summary>
    /// Kept in a file under Application.persistentDataPath, written on every set.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, int> values;

        static string path => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        internal static void Reset()
        {
            values = null;
        }

        static Dictionary<string, int> Values()
        {
            if (values == null)
            {
                values = File.Exists(path) ? JsonSerializer.Deserialize<Dictionary<string, int>>(File.ReadAllText(path)) : new Dictionary<string, int>();
            }
            return values;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return Values().TryGetValue(key, out var value) ? value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(path, JsonSerializer.Serialize(values));
        }
    }

    /// <summary>
    /// The game runs as a phone game; the host sets the data folder.
    /// </summary>
    public static class Application
    {
        public static bool isEditor => false;
        public static bool isMobilePlatform => true;
        public static bool isConsolePlatform => false;
        public static string dataPath { get; internal set; } = ".";
        public static string persistentDataPath { get; internal set; } = ".";
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            // Writes to standard error, which Play.Log swaps out to capture lines; Unity writes to
            // its own console and log file.
            Console.Error.WriteLine(message);
        }
    }

    public static class JsonUtility
    {
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), options);
        }

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            return Engine.prefabs.TryGetValue(path, out var prefab) ? prefab : null;
        }
    }

    public static class Handheld
    {
        public static void Vibrate()
        {
            // Only logs the text Handheld.Vibrate, which the tests look for; in Unity the phone
            // vibrates.
            Debug.Log("Handheld.Vibrate");
        }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}
