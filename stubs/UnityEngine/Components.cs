// Stand-in for the Unity engine: the stock components, assets and engine services that the game's
// scripts call. Art and sound are blank placeholders; animations only record what was asked and
// send the events that the start sets on them.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public string text;
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class Renderer : Component
    {
        Material instance;
        // As in Unity, reading material gives this renderer its own copy.
        public Material material => instance ??= new Material { name = name + " (Instance)" };
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Rigidbody : Component
    {
        // Moves its object by this many units a second, each fixed step.
        public Vector3 velocity;
    }

    public class Light : Behaviour
    {
        public float intensity = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float pitch = 1f;
        public bool isPlaying;
        public void Play() => isPlaying = clip != null;
    }

    public class AudioListener : Behaviour
    {
        // One volume shared by the whole game.
        public static float volume = 1f;
    }

    /// <summary>
    /// The events of a scene's animation clips: the method a clip sends its object when it ends.
    /// The start sets them; a null trigger or clip is the clip that plays when the object is shown.
    /// </summary>
    public class ClipEvents : Behaviour
    {
        internal Dictionary<string, (string method, float length)> events = new Dictionary<string, (string, float)>();

        public void AddEvent(string clip, string method, float length) => events[clip ?? ""] = (method, length);

        internal void Fire(string clip)
        {
            if (events.TryGetValue(clip ?? "", out var e) && gameObject.activeInHierarchy)
                Host.Schedule(gameObject, e.method, e.length);
        }
    }

    public class Animator : ClipEvents
    {
        public List<string> triggers = new List<string>();

        public void SetTrigger(string name)
        {
            triggers.Add(name);
            Fire(name);
        }
    }

    public class Animation : ClipEvents
    {
        public List<string> played = new List<string>();

        public bool Play(string animation)
        {
            played.Add(animation);
            Fire(animation);
            return gameObject.activeInHierarchy;
        }
    }

    public static class Time
    {
        public static float deltaTime => Host.FrameTime;
        public static float time => (float)Host.Now;
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
            Host.LogError(message.ToString());
        }
    }

    public enum KeyCode { None, Escape, Space, Return, Backspace }

    public static class Input
    {
        // True while the key is held; the host holds a key for one frame.
        public static bool GetKey(KeyCode key) => Host.HeldKeys.Contains(key);
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        public static int width = 1080, height = 1920;
        public static bool fullScreen = true;
        public static int sleepTimeout = SleepTimeout.SystemSetting;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public enum RuntimePlatform { WindowsPlayer, OSXPlayer, LinuxPlayer, Android, IPhonePlayer }

    public enum SystemLanguage { English, Korean, Japanese }

    public static class Application
    {
        // The game is built for Android.
        public static RuntimePlatform platform => RuntimePlatform.Android;

        public static SystemLanguage systemLanguage => CultureInfo.CurrentUICulture.TwoLetterISOLanguageName switch
        {
            "ko" => SystemLanguage.Korean,
            "ja" => SystemLanguage.Japanese,
            _ => SystemLanguage.English
        };

        public static void Quit()
        {
            Console.WriteLine("Application.Quit");
            Host.QuitRequested = true;
        }
    }

    /// <summary>
    /// Kept in one file, PLAYERPREFS_FILE or ~/.config/unity-standin/PlayerPrefs.txt, written on
    /// every change.
    /// </summary>
    public static class PlayerPrefs
    {
        static string loadedPath;
        static Dictionary<string, int> values = new Dictionary<string, int>();

        public static string FilePath => Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ??
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity-standin", "PlayerPrefs.txt");

        static Dictionary<string, int> Values()
        {
            if (loadedPath != FilePath)
            {
                loadedPath = FilePath;
                values = File.Exists(loadedPath)
                    ? File.ReadAllLines(loadedPath).Where(l => l.Contains('\t')).ToDictionary(l => l.Split('\t')[0], l => int.Parse(l.Split('\t')[1]))
                    : new Dictionary<string, int>();
            }
            return values;
        }

        public static int GetInt(string key, int defaultValue = 0) => Values().TryGetValue(key, out var v) ? v : defaultValue;
        public static bool HasKey(string key) => Values().ContainsKey(key);

        public static void SetInt(string key, int value)
        {
            Values()[key] = value;
            Save();
        }

        public static void DeleteAll()
        {
            Values().Clear();
            Save();
        }

        public static void Save()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(FilePath)));
            File.WriteAllLines(FilePath, Values().Select(p => p.Key + "\t" + p.Value));
        }
    }

    public static class Resources
    {
        /// <summary>
        /// A TextAsset is read from Resources/path.csv beside the build. Anything else that no file
        /// backs is missing art: a blank placeholder, a prefab outside the scene for a GameObject.
        /// </summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".csv");
                return File.Exists(file) ? new TextAsset { name = path, text = File.ReadAllText(file) } as T : null;
            }
            if (typeof(T) == typeof(GameObject)) return Host.Prefab(path) as T;
            var blank = (T)Activator.CreateInstance(typeof(T), true);
            blank.name = path;
            return blank;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is swapped at the end of the frame.
        public static void LoadScene(string sceneName) => Host.PendingScene = sceneName;
    }
}

namespace UnityEngine.UI
{
    public class Graphic : Behaviour
    {
        public Color color = Color.white;
    }

    public class Text : Graphic
    {
        public string text = "";
        public Text() { color = new Color(50 / 255f, 50 / 255f, 50 / 255f, 1); }
    }

    public class Image : Graphic
    {
        public Sprite sprite;
    }

    public class Button : Behaviour
    {
        public ButtonClickedEvent onClick = new ButtonClickedEvent();

        public class ButtonClickedEvent
        {
            readonly List<Action> listeners = new List<Action>();
            public void AddListener(Action call) => listeners.Add(call);
            public void Invoke() { foreach (var call in listeners.ToList()) call(); }
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class PointerEventData { }

    public interface IPointerDownHandler
    {
        void OnPointerDown(PointerEventData eventData);
    }
}
