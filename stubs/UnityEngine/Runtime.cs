// A stand-in of the Unity engine API: time, the log, the application, the screen, saved settings,
// resources and JSON. The window's size and mode and the quality level are kept in the saved
// settings file beside PlayerPrefs and come back on a new start, as the player keeps them.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        internal static float frameDelta;

        public static float time { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
        public static float fixedDeltaTime { get; set; } = 0.02f;

        /// <summary>The frame's time in Update; the fixed step in FixedUpdate.</summary>
        public static float deltaTime => Host.inFixedStep ? fixedDeltaTime * timeScale : frameDelta;

        internal static void Reset()
        {
            time = 0;
            frameCount = 0;
            frameDelta = 0;
            timeScale = 1f;
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Host.Log("Log: " + message);
        }

        public static void LogWarning(object message)
        {
            Host.Log("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Host.Log("Error: " + message);
        }

        public static void LogException(Exception exception)
        {
            string where = exception.StackTrace == null ? "" : exception.StackTrace.Split('\n')[0].Trim();
            Host.Log("Error: " + exception.GetType().Name + ": " + exception.Message + " " + where);
        }

        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration)
        {
        }
    }

    public static class Application
    {
        /// <summary>The game's version; the host sets it from the game's build.</summary>
        public static string version { get; set; } = "";

        /// <summary>Where PlayerPrefs are kept; the host picks the folder.</summary>
        public static string persistentDataPath { get; set; } = Path.GetTempPath();

        public static void Quit()
        {
            Host.QuitRequested = true;
        }
    }

    public struct Resolution
    {
        public int width;
        public int height;
        public int refreshRate;

        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    /// <summary>
    /// A 1920 by 1080 display with a few modes; the window takes the mode it is given. The window's
    /// size and mode are kept with the saved settings and come back on a new start, as the player
    /// keeps them.
    /// </summary>
    public static class Screen
    {
        private static readonly Resolution[] modes =
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1280, height = 720, refreshRate = 144 },
            new Resolution { width = 1600, height = 900, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 144 },
        };

        public static int width => (int)PlayerPrefs.GetFloat("Screen width", 1920);
        public static int height => (int)PlayerPrefs.GetFloat("Screen height", 1080);
        public static bool fullScreen
        {
            get => PlayerPrefs.GetFloat("Screen fullscreen", 1) == 1;
            set => PlayerPrefs.Keep("Screen fullscreen", value ? 1 : 0);
        }
        public static Resolution currentResolution => new Resolution { width = width, height = height, refreshRate = 60 };
        public static Resolution[] resolutions => (Resolution[])modes.Clone();

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            PlayerPrefs.Keep("Screen width", width);
            PlayerPrefs.Keep("Screen height", height);
            fullScreen = fullscreen;
        }
    }

    /// <summary>Three levels; the level is kept with the saved settings, as the window is.</summary>
    public static class QualitySettings
    {
        public static string[] names => new[] { "Low", "Medium", "High" };

        public static int GetQualityLevel()
        {
            return (int)PlayerPrefs.GetFloat("Quality level", 2);
        }

        public static void SetQualityLevel(int index, bool applyExpensiveChanges)
        {
            PlayerPrefs.Keep("Quality level", Mathf.Clamp(index, 0, names.Length - 1));
        }
    }

    public enum CursorMode
    {
        Auto,
        ForceSoftware
    }

    public enum CursorLockMode
    {
        None,
        Locked,
        Confined
    }

    public static class Cursor
    {
        public static bool visible { get; set; } = true;
        public static CursorLockMode lockState { get; set; }

        /// <summary>The image the cursor shows; null is the system cursor.</summary>
        public static Texture2D Image { get; private set; }

        public static void SetCursor(Texture2D texture, Vector2 hotspot, CursorMode cursorMode)
        {
            Image = texture;
        }
    }

    /// <summary>Saved settings, kept in one JSON file under Application.persistentDataPath.</summary>
    public static class PlayerPrefs
    {
        private static Dictionary<string, string> values;
        private static string loadedFrom;

        private static string FilePath => Path.Combine(Application.persistentDataPath, "playerprefs.json");

        private static Dictionary<string, string> Values
        {
            get
            {
                if (values == null || loadedFrom != FilePath)
                {
                    loadedFrom = FilePath;
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string>();
                }
                return values;
            }
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            return Values.TryGetValue(key, out string v) ? float.Parse(v, System.Globalization.CultureInfo.InvariantCulture) : defaultValue;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            return Values.TryGetValue(key, out string v) ? v : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Values[key] = value.ToString("R", System.Globalization.CultureInfo.InvariantCulture);
        }

        public static void SetString(string key, string value)
        {
            Values[key] = value;
        }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Values));
        }

        /// <summary>A new start reads the saved file again.</summary>
        internal static void Reset()
        {
            values = null;
        }

        /// <summary>Sets and saves a value the engine keeps for itself (the window, the quality level).</summary>
        internal static void Keep(string key, float value)
        {
            SetFloat(key, value);
            Save();
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text)
        {
            this.text = text;
        }

        public override string ToString()
        {
            return text;
        }
    }

    /// <summary>
    /// Finds Resources/&lt;path&gt;.* beside the game's assembly: .json as a TextAsset, .mat as a
    /// Material and .mixer as an AudioMixer.
    /// </summary>
    public static class Resources
    {
        public static string Folder { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");

        // One asset a path, as the engine hands back the same asset for the same path.
        internal static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            string file = Path.Combine(Folder, path);
            if (loaded.TryGetValue(file, out Object found))
            {
                return found;
            }
            Object asset = null;
            if (File.Exists(file + ".json"))
            {
                asset = new TextAsset(File.ReadAllText(file + ".json"));
            }
            else if (File.Exists(file + ".mat"))
            {
                asset = new Material(Shader.Find("Standard"));
            }
            else if (File.Exists(file + ".mixer"))
            {
                asset = new Audio.AudioMixer();
            }
            if (asset != null)
            {
                asset.name = Path.GetFileName(path);
                loaded[file] = asset;
            }
            return asset;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }
    }

    public static class JsonUtility
    {
        private static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        public static T FromJson<T>(string json)
        {
            return JsonSerializer.Deserialize<T>(json, options);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { name = Host.ActiveScene };
        }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void LoadScene(string sceneName)
        {
            Host.RequestLoad(sceneName);
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            Host.RequestLoad(Host.SceneName(sceneBuildIndex) ?? "#" + sceneBuildIndex);
        }
    }
}
