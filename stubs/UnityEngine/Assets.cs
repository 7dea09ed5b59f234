// Stand-in for the Unity engine: assets and engine services (Resources, TextAsset, audio, PlayerPrefs,
// JsonUtility, QualitySettings, Camera, Collider, Rigidbody, SceneManager). There is no audio device
// and no physics: sounds are written to the log, bodies only hold their values.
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

        public string text { get; private set; }
    }

    public class AudioClip : Object { }

    public static class Resources
    {
        private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

        /// <summary>A TextAsset from the file at path (any extension), a blank AudioClip, or a prefab.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(GameObject)) return (T)(Object)EngineHost.LoadPrefab(path);
            if (typeof(T) == typeof(AudioClip)) return (T)(Object)new AudioClip { name = path };
            if (typeof(T) == typeof(TextAsset))
            {
                string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? string.Empty);
                string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
                return file == null ? null : (T)(Object)new TextAsset(File.ReadAllText(file)) { name = Path.GetFileName(path) };
            }
            return null;
        }

        /// <summary>Loaded assets are plain managed objects here: the garbage collector frees them.</summary>
        public static void UnloadUnusedAssets() { }
    }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public float pitch = 1f;
        public float volume = 1f;

        /// <summary>No audio device: the sound is written to the log, and nothing while the listener is muted.</summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip == null || AudioListener.volume <= 0) return;
            Debug.Log("[Sound] " + clip.name + " pitch=" + pitch.ToString("0.##") + " volume=" + (volume * volumeScale).ToString("0.##"));
        }
    }

    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;

        private static string FilePath
        {
            get
            {
                return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE")
                    ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "unity-car-game", "PlayerPrefs.json");
            }
        }

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        internal static void Reload() { values = null; }

        public static void SetString(string key, string value) { Values[key] = value; }

        public static string GetString(string key, string defaultValue = "")
        {
            string v;
            return Values.TryGetValue(key, out v) ? v : defaultValue;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static string ToJson(object obj) { return JsonSerializer.Serialize(obj, obj.GetType(), options); }

        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, options); }
    }

    public static class QualitySettings
    {
        internal static int level;

        public static readonly string[] names = { "Simple", "Good" };

        public static int GetQualityLevel() { return level; }

        public static void IncreaseLevel() { level = Math.Min(level + 1, names.Length - 1); }

        public static void DecreaseLevel() { level = Math.Max(level - 1, 0); }
    }

    public class Camera : Behaviour
    {
        public int pixelWidth = 1280;
        public int pixelHeight = 720;

        /// <summary>The active camera tagged MainCamera.</summary>
        public static Camera main
        {
            get
            {
                return EngineHost.Objects.Where(o => o.activeInHierarchy && o.CompareTag("MainCamera"))
                    .Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
            }
        }

        /// <summary>A plain projection: one world unit is one pixel, the camera's position at the centre.</summary>
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(p.x + pixelWidth / 2f, p.y + pixelHeight / 2f, p.z);
        }
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;

        public Vector3 position { get { return transform.position; } set { transform.position = value; } }
    }

    public class Collider : Component
    {
        /// <summary>The nearest Rigidbody up the hierarchy.</summary>
        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public enum LoadSceneMode
    {
        Single
    }

    public static class SceneManager
    {
        private static Scene active;

        /// <summary>Raised after a scene loads: the host builds that scene's objects (engine scenes are not written).</summary>
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() { return active; }

        /// <summary>Loads at the end of the current frame, as Unity does.</summary>
        public static void LoadScene(string sceneName) { EngineHost.pendingScene = sceneName; }

        internal static void Loaded(string sceneName)
        {
            active = new Scene { name = sceneName };
            if (sceneLoaded != null) sceneLoaded(active, LoadSceneMode.Single);
        }

        internal static void Reset()
        {
            active = new Scene();
            sceneLoaded = null;
        }
    }
}
