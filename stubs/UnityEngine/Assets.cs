// Stand-in for the Unity engine's assets and plain components: Resources, TextAsset, Sprite, AudioClip,
// AudioSource, Camera, Canvas, Collider2D, MeshRenderer, Gizmos, ScriptableObject, PlayerPrefs, Application,
// and SceneManager. No renderer and no sound: they keep the state the game's code sets and reads.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset(string text) { this.text = text; }
        public string text { get; }
    }

    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new() => new T();
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> files = new Dictionary<string, Object>();

        /// <summary>A registered asset, else a file of the Resources folder beside the program: text, or a .png sprite.</summary>
        public static Object Load(string path)
        {
            if (Host.assets.TryGetValue(path, out Object asset)) return asset;
            if (files.TryGetValue(path, out asset)) return asset;
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string file = Directory.Exists(Path.GetDirectoryName(full))
                ? Directory.GetFiles(Path.GetDirectoryName(full), Path.GetFileName(full) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            asset = file.EndsWith(".png") ? new Sprite() : new TextAsset(File.ReadAllText(file));
            asset.name = Path.GetFileName(path);
            return files[path] = asset;
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    /// <summary>An orthographic camera looking along +z, for world-to-viewport projection.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
        public float aspect = 16f / 9f;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 local = position - transform.position;
            return new Vector3(local.x / (2 * orthographicSize * aspect) + 0.5f, local.y / (2 * orthographicSize) + 0.5f, local.z);
        }
    }

    public class Canvas : Behaviour { }

    public class Collider2D : Behaviour { }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }

    public static class Gizmos
    {
        public static Color color = Color.white;
        /// <summary>What was drawn: the host reads it.</summary>
        public static readonly List<(Vector3 center, float radius, Color color)> drawn = new List<(Vector3, float, Color)>();
        public static void DrawSphere(Vector3 center, float radius) => drawn.Add((center, radius, color));
    }

    /// <summary>Kept in a JSON file, so that a saved value outlives the run.</summary>
    public static class PlayerPrefs
    {
        static string _file = Path.Combine(AppContext.BaseDirectory, "PlayerPrefs.json");
        static Dictionary<string, string> values;

        /// <summary>The host's side: where the values are kept; they are read again from there.</summary>
        public static string file
        {
            get => _file;
            set { _file = value; values = null; }
        }

        static Dictionary<string, string> Values => values ??= File.Exists(_file)
            ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(_file))
            : new Dictionary<string, string>();

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static string GetString(string key, string defaultValue = "") => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value;
        public static void Save() => File.WriteAllText(_file, JsonSerializer.Serialize(Values));
    }

    public enum SystemLanguage { English, Korean, Unknown }

    public static class Application
    {
        /// <summary>From the machine's locale (LANG).</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
                return lang.StartsWith("ko") ? SystemLanguage.Korean : lang.StartsWith("en") ? SystemLanguage.English : SystemLanguage.Unknown;
            }
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        internal static (int index, AsyncOperation operation)? pending;

        /// <summary>The scene is swapped at the end of the frame; isDone is true from then on.</summary>
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            var operation = new AsyncOperation();
            pending = (sceneBuildIndex, operation);
            return operation;
        }
    }
}

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }
}
