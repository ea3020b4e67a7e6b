// Stand-in for Unity's engine (UnityEngine): time, input, random, player prefs, resources, WWW, logging, application and the plain components.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale { get; set; } = 1;
        /// <summary>
        /// Every frame is taken as exactly 1/60 s scaled by timeScale, unlike Unity, which measures
        /// the real time since the last frame.
        /// </summary>
        public static float deltaTime => 1f / 60 * timeScale;
    }

    public enum KeyCode { Escape, Q, S, UpArrow, DownArrow, LeftShift }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>();
        static readonly Dictionary<KeyCode, int> down = new Dictionary<KeyCode, int>(), up = new Dictionary<KeyCode, int>();

        internal static void Set(KeyCode key, bool press)
        {
            if (press ? held.Add(key) : held.Remove(key)) (press ? down : up)[key] = Engine.frame + 1;
        }
        internal static void Clear() { held.Clear(); down.Clear(); up.Clear(); }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.TryGetValue(key, out var f) && f == Engine.frame;
        public static bool GetKeyUp(KeyCode key) => up.TryGetValue(key, out var f) && f == Engine.frame;
    }

    public static class Random
    {
        static System.Random rng = new System.Random();
        public static void InitState(int seed) => rng = new System.Random(seed); // host: the example seeds the run
        /// <summary>
        /// The result never reaches max, unlike Unity's float Range, whose max is inclusive.
        /// </summary>
        public static float Range(float min, float max) => min + (float)rng.NextDouble() * (max - min);
        public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    var v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (v.magnitude <= 1) return v;
                }
            }
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Prefs live in a plain tab-separated text file in the current directory, unlike Unity,
        /// which uses platform storage and also supports floats.
        /// </summary>
        const string file = "playerprefs.txt";
        static Dictionary<string, object> prefs;

        static Dictionary<string, object> Prefs()
        {
            if (prefs != null) return prefs;
            prefs = new Dictionary<string, object>();
            if (File.Exists(file))
                foreach (var line in File.ReadAllLines(file))
                {
                    var p = line.Split('\t');
                    if (p.Length == 3) prefs[Unescape(p[0])] = p[1] == "i" ? int.Parse(p[2]) : Unescape(p[2]);
                }
            return prefs;
        }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    var c = s[++i];
                    b.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
                }
                else b.Append(s[i]);
            return b.ToString();
        }

        public static bool HasKey(string key) => Prefs().ContainsKey(key);
        public static int GetInt(string key) => GetInt(key, 0);
        public static int GetInt(string key, int defaultValue) => Prefs().TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue) => Prefs().TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Prefs()[key] = value;
        public static void SetString(string key, string value) => Prefs()[key] = value ?? "";
        public static void DeleteKey(string key) => Prefs().Remove(key);
        public static void DeleteAll() => Prefs().Clear();
        public static void Save() =>
            File.WriteAllLines(file, Prefs().Select(p => Escape(p.Key) + "\t" + (p.Value is int i ? "i\t" + i : "s\t" + Escape((string)p.Value))));
    }

    public class TextAsset : Object
    {
        public string text { get; }
        internal TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            if (Engine.resources.TryGetValue(path, out var asset)) return asset;
            var full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            var dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return null;
            var f = Directory.GetFiles(dir, Path.GetFileName(full) + ".*").OrderBy(x => x).FirstOrDefault();
            // Whatever file matches comes back as a TextAsset holding its text, unlike Unity,
            // which builds an asset of the file's own type, such as a texture for an image.
            return f == null ? null : new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(full) };
        }
        /// <summary>
        /// Nothing is unloaded; the operation is returned without doing any work.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
    }

    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        public string error { get; }
        public string text { get; } = "";

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                var req = new HttpRequestMessage(HttpMethod.Post, url) { Content = new ByteArrayContent(postData) };
                foreach (var h in headers)
                    if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value))
                    {
                        req.Content.Headers.Remove(h.Key);
                        req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                // The request runs synchronously inside the constructor, so the reply is ready as
                // soon as the object exists, unlike Unity's WWW, which completes over later
                // frames.
                using var res = client.Send(req);
                text = new StreamReader(res.Content.ReadAsStream()).ReadToEnd();
                if (!res.IsSuccessStatusCode) error = $"{(int)res.StatusCode} {res.ReasonPhrase}";
            }
            catch (Exception e) { error = e.Message; }
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message ?? "Null");
        /// <summary>
        /// Errors go to the console exactly as Log does, with no error marking.
        /// </summary>
        public static void LogError(object message) => Console.WriteLine(message ?? "Null");
        /// <summary>
        /// Draws nothing, unlike Unity, which draws the ray in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir) { }
    }

    public enum RuntimePlatform { OSXPlayer, Android, IPhonePlayer }

    public static class Application
    {
        /// <summary>
        /// Always reports Android, whatever the host.
        /// </summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static string identifier { get; } = "com.studio.racer";
        /// <summary>
        /// Only prints the URL and opens nothing.
        /// </summary>
        public static void OpenURL(string url) => Console.WriteLine("Opening URL: " + url);
        public static void Quit() => Engine.QuitRequested = true;
    }

    public static class Screen
    {
        /// <summary>
        /// A fixed 1280, not the real screen width.
        /// </summary>
        public static int width => 1280;
        public static int sleepTimeout { get; set; }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier { get; } =
            Convert.ToHexString(SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName))).ToLowerInvariant();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    [AttributeUsage(AttributeTargets.Field)]
    public class HeaderAttribute : Attribute
    {
        public HeaderAttribute(string header) { }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max) { }
    }

    public class Camera : Behaviour
    {
        [field: SerializeField] public float orthographicSize { get; set; } = 5;
        public static Camera main =>
            Engine.objects.Where(g => !g.destroyed && g.tag == "MainCamera" && g.activeInHierarchy)
                .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
    }

    public class Sprite : Object
    {
        public Sprite() { } // host: blank sprites
    }

    public class Material : Object
    {
        internal Color color { get; set; } = Color.white; // what DOColor tweens
        internal Renderer owner;
    }

    public class Renderer : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;
        [field: SerializeField] public int sortingOrder { get; set; }
        [SerializeField] Material m_Material;
        public Material material
        {
            get
            {
                if (m_Material == null || m_Material.owner != this)
                    m_Material = new Material { color = m_Material?.color ?? Color.white, owner = this };
                return m_Material;
            }
        }
    }

    public class SpriteRenderer : Renderer
    {
        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public Color color { get; set; } = Color.white;
        [field: SerializeField] public bool flipX { get; set; }
        [field: SerializeField] public Vector2 size { get; } = new Vector2(1, 1);
    }

    public class ParticleEmitter : Component
    {
        [field: SerializeField] public bool emit { get; set; }
    }

    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; } // host: named clips
    }

    public class AudioSource : Behaviour
    {
        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public bool loop { get; set; }
        [field: SerializeField] public bool mute { get; set; }
        /// <summary>
        /// Play and Stop do nothing, so no sound is played.
        /// </summary>
        public void Play() { }
        public void Stop() { }
    }

    public class Animator : Behaviour
    {
        readonly HashSet<string> triggers = new HashSet<string>();
        public bool applyRootMotion { get; set; }
        public float speed { get; set; } = 1;
        /// <summary>
        /// SetBool and SetInteger discard their values, while only triggers are recorded.
        /// </summary>
        public void SetBool(string name, bool value) { }
        public void SetInteger(string name, int value) { }
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
        public bool IsTriggerSet(string name) => triggers.Contains(name); // host: read by the example's clip events
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static void LoadScene(string sceneName) => Engine.pendingScene = sceneName;
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Console.WriteLine($"Analytics event {customEventName}: {{{string.Join(", ", eventData.Select(p => p.Key + ": " + p.Value))}}}");
            return AnalyticsResult.Ok;
        }
    }
}
