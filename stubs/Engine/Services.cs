// Stand-in for the game engine's services: Application, Screen, Time, Input, PlayerPrefs (kept in a
// file under persistentDataPath), Resources (the build output's Resources folder), TextAsset,
// Texture2D (PNG size and blank PNG bytes), WWW (a real HTTP GET, with a host mapping to
// 127.0.0.1), JsonUtility (System.Text.Json), Debug, Social, the attributes the scripts use, and
// the EventSystems, SceneManagement, Serialization and SocialPlatforms namespaces.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public enum SystemLanguage
    {
        Arabic, Chinese, Czech, Dutch, English, Finnish, French, German, Greek, Hebrew, Indonesian, Italian,
        Japanese, Korean, Polish, Portuguese, Romanian, Russian, Spanish, Swedish, Turkish, Urdu, Vietnamese, Unknown
    }

    public static class Application
    {
        public static int targetFrameRate = -1;

        /// <summary>Loads at the end of the current frame (at once outside a frame).</summary>
        public static void LoadLevel(string name)
        {
            EngineHost.LoadScene(name);
        }

        public static void LoadLevel(int index)
        {
            EngineHost.LoadScene(EngineHost.SceneName(index));
        }

        public static string loadedLevelName => EngineHost.sceneName;
        public static int loadedLevel => EngineHost.sceneIndex;
        public static string persistentDataPath => EngineHost.PersistentDataPath;
        public static SystemLanguage systemLanguage => EngineHost.SystemLanguage;

        /// <summary>
        /// Unlike Unity, which closes the player, this only sets EngineHost.QuitRequested and
        /// prints a line, so the caller keeps running until the host acts on the flag.
        /// </summary>
        public static void Quit()
        {
            EngineHost.QuitRequested = true;
            EngineHost.Print("Application.Quit");
        }

        /// <summary>
        /// Unlike Unity, which opens the address in the system browser, this only records the URL
        /// in EngineHost.OpenedUrls and prints it.
        /// </summary>
        public static void OpenURL(string url)
        {
            EngineHost.OpenedUrls.Add(url);
            EngineHost.Print("OpenURL " + url);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// The size is fixed at 720 by 1280 unless the host sets it, unlike Unity, which reports
        /// the real display or window size.
        /// </summary>
        public static int width { get; internal set; } = 720;
        public static int height { get; internal set; } = 1280;
    }

    public static class Time
    {
        static double now;

        public static float time => (float)now;
        public static float deltaTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1;
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            deltaTime = dt * timeScale;
            now += deltaTime;
        }

        internal static void Reset()
        {
            now = deltaTime = 0;
            timeScale = 1;
            fixedDeltaTime = 0.02f;
            frameCount = 0;
        }
    }

    public enum KeyCode
    {
        None, Space, Escape, Return, UpArrow, DownArrow, LeftArrow, RightArrow
    }

    public enum TouchPhase
    {
        Began, Moved, Stationary, Ended, Canceled
    }

    public struct Touch
    {
        public int fingerId;
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>
    /// Input for the current frame, as the host set it.
    /// </summary>
    public static class Input
    {
        static readonly Queue<Vector2> presses = new Queue<Vector2>();
        static readonly Queue<KeyCode> keys = new Queue<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>(), held = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
        static readonly List<Touch> touchList = new List<Touch>();
        static Vector2[] holding = new Vector2[0];
        static Vector2? releasing;
        static bool mouseDown;
        static Vector3 mouse;

        internal static void QueuePress(Vector2 point) => presses.Enqueue(point);
        internal static void QueueKey(KeyCode key) => keys.Enqueue(key);
        internal static void Hold(Vector2[] points) => holding = points;

        internal static void BeginFrame()
        {
            touchList.Clear();
            down.Clear();
            up.Clear();
            up.UnionWith(held);
            held.Clear();
            mouseDown = false;
            if (releasing != null)
            {
                touchList.Add(new Touch { position = releasing.Value, phase = TouchPhase.Ended });
                releasing = null;
            }
            if (presses.Count > 0)
            {
                Vector2 p = presses.Dequeue();
                mouseDown = true;
                mouse = p;
                touchList.Clear();
                touchList.Add(new Touch { position = p, phase = TouchPhase.Began });
                releasing = p;
            }
            if (keys.Count > 0)
            {
                KeyCode k = keys.Dequeue();
                down.Add(k);
                held.Add(k);
                up.Remove(k);
            }
            for (int i = 0; i < holding.Length; i++)
            {
                touchList.Add(new Touch { fingerId = i + 1, position = holding[i], phase = TouchPhase.Stationary });
            }
        }

        internal static void Clear()
        {
            presses.Clear();
            keys.Clear();
            down.Clear();
            held.Clear();
            up.Clear();
            touchList.Clear();
            holding = new Vector2[0];
            releasing = null;
            mouseDown = false;
            mouse = Vector3.zero;
        }

        /// <summary>
        /// Only button 0 can ever read as pressed here, and only on the frame a queued press is
        /// dequeued, unlike Unity, which also reports buttons 1 and 2.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => button == 0 && mouseDown;
        public static Vector3 mousePosition => mouse;
        public static int touchCount => touchList.Count;
        public static Touch GetTouch(int index) => touchList[index];
        public static Touch[] touches => touchList.ToArray();
        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        public static bool GetKeyUp(KeyCode key) => up.Contains(key);
    }

    /// <summary>
    /// Saved values, kept in PlayerPrefs.json under persistentDataPath so a second launch sees the
    /// first one's values.
    /// </summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> values;

        static string FilePath => Path.Combine(EngineHost.PersistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, string[]> Values
        {
            get
            {
                if (values == null)
                {
                    values = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, string[]>();
                }
                return values;
            }
        }

        internal static void Unload() => values = null;

        internal static object Value(string key)
        {
            if (!Values.TryGetValue(key, out string[] v))
            {
                return null;
            }
            return v[0] == "int" ? int.Parse(v[1]) : v[0] == "float" ? float.Parse(v[1], System.Globalization.CultureInfo.InvariantCulture) : (object)v[1];
        }

        /// <summary>
        /// Every Set rewrites the whole PlayerPrefs.json file at once, unlike Unity, which keeps
        /// changes in memory until PlayerPrefs.Save or a normal quit.
        /// </summary>
        static void Set(string key, string type, string value)
        {
            Values[key] = new[] { type, value };
            Directory.CreateDirectory(EngineHost.PersistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
        }

        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static int GetInt(string key, int defaultValue = 0) => Value(key) is int i ? i : defaultValue;
        public static float GetFloat(string key, float defaultValue = 0) => Value(key) is float f ? f : defaultValue;
        public static string GetString(string key, string defaultValue = "") => Value(key) is string s ? s : defaultValue;
        public static void SetInt(string key, int value) => Set(key, "int", value.ToString());
        public static void SetFloat(string key, float value) => Set(key, "float", value.ToString(System.Globalization.CultureInfo.InvariantCulture));
        public static void SetString(string key, string value) => Set(key, "string", value);
    }

    public class TextAsset : Object
    {
        public string text { get; }

        public TextAsset(string text)
        {
            this.text = text;
        }

        public override string ToString() => text;
    }

    /// <summary>
    /// Loads from the Resources folder beside the build output: a path without its extension;
    /// PNG files load as Texture2D, anything else as TextAsset.
    /// </summary>
    public static class Resources
    {
        public static Object Load(string path)
        {
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string folder = Path.GetDirectoryName(full), stem = Path.GetFileName(full);
            string file = Directory.Exists(folder) ? Directory.GetFiles(folder).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == stem) : null;
            if (file == null)
            {
                return null;
            }
            if (file.EndsWith(".png", StringComparison.OrdinalIgnoreCase))
            {
                var texture = new Texture2D(1, 1) { name = stem };
                texture.LoadImage(File.ReadAllBytes(file));
                return texture;
            }
            return new TextAsset(File.ReadAllText(file)) { name = stem };
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    public class Texture : Object
    {
        public int width, height;
    }

    public enum TextureFormat
    {
        RGB24, RGBA32
    }

    /// <summary>
    /// Holds a size: LoadImage reads a PNG's, EncodeToPNG writes a blank PNG of it.
    /// </summary>
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height)
        {
        }

        /// <summary>
        /// Unlike Unity, which decodes PNG and JPG data into pixels, this accepts only data with
        /// the PNG signature and reads just the width and height from its header; no pixels are
        /// kept.
        /// </summary>
        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G')
            {
                return false;
            }
            width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
            height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
            return true;
        }

        /// <summary>
        /// The texture holds no pixels, so this always writes an all-zero RGBA image of the current
        /// size, unlike Unity, which encodes the texture's actual pixels.
        /// </summary>
        public byte[] EncodeToPNG()
        {
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var header = new MemoryStream();
            header.Write(BigEndian(width));
            header.Write(BigEndian(height));
            header.Write(new byte[] { 8, 6, 0, 0, 0 });
            Chunk(png, "IHDR", header.ToArray());
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Fastest, true))
            {
                var row = new byte[1 + width * 4];
                for (int y = 0; y < height; y++)
                {
                    zlib.Write(row);
                }
            }
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        /// <summary>
        /// Both bodies are empty: unlike Unity, nothing is copied from the screen and nothing is
        /// uploaded.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY)
        {
        }

        public void Apply()
        {
        }

        static byte[] BigEndian(int value) => new[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };

        static void Chunk(Stream png, string type, byte[] data)
        {
            byte[] typed = Encoding.ASCII.GetBytes(type).Concat(data).ToArray();
            png.Write(BigEndian(data.Length));
            png.Write(typed);
            uint crc = 0xFFFFFFFF;
            foreach (byte b in typed)
            {
                crc ^= b;
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
                }
            }
            png.Write(BigEndian((int)~crc));
        }
    }

    /// <summary>
    /// A real HTTP GET. A host named in EngineHost.HostMap is sent to its 127.0.0.1 address over
    /// http. Yielding it waits until it is done.
    /// </summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task request;
        byte[] data = new byte[0];
        string failure;

        public WWW(string url)
        {
            var uri = new Uri(url);
            // The host mapping is stub-only: a mapped host is rewritten to plain http on the
            // mapped address with the same path and query, while Unity requests the URL as given.
            string target = EngineHost.HostMap.TryGetValue(uri.Host, out string mapped) ? "http://" + mapped + uri.PathAndQuery : url;
            request = Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage response = await client.GetAsync(target))
                    {
                        data = await response.Content.ReadAsByteArrayAsync();
                        failure = response.IsSuccessStatusCode ? null : (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    failure = e.Message;
                }
            });
        }

        internal void Wait() => request.Wait();

        public bool isDone => request.IsCompleted;

        public string error
        {
            get { Wait(); return failure; }
        }

        public string text
        {
            get { Wait(); return Encoding.UTF8.GetString(data); }
        }

        public Texture2D texture
        {
            get
            {
                Wait();
                var t = new Texture2D(8, 8);
                t.LoadImage(data);
                return t;
            }
        }
    }

    public static class JsonUtility
    {
        /// <summary>
        /// IncludeFields covers public fields only, so private fields marked SerializeField stay
        /// unset, unlike Unity's JsonUtility, which fills them too.
        /// </summary>
        static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

        /// <summary>Public fields by name; enums as numbers.</summary>
        public static T FromJson<T>(string json) => JsonSerializer.Deserialize<T>(json, options);
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            EngineHost.Print("log: " + message);
        }
    }

    /// <summary>
    /// Routes to the active social platform (the sign-in service's stand-in once it is activated).
    /// </summary>
    public static class Social
    {
        /// <summary>
        /// This stays null until something assigns it, so every member below throws until then,
        /// unlike Unity, which always supplies a default platform.
        /// </summary>
        public static ISocialPlatform Active { get; set; }

        public static ILocalUser localUser => Active.localUser;
        public static void ReportProgress(string achievementID, double progress, Action<bool> callback) => Active.ReportProgress(achievementID, progress, callback);
        public static void ReportScore(long score, string board, Action<bool> callback) => Active.ReportScore(score, board, callback);
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
        public static void ShowAchievementsUI() => Active.ShowAchievementsUI();
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class RangeAttribute : Attribute
    {
        public RangeAttribute(float min, float max)
        {
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        bool authenticated { get; }
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }
}

namespace UnityEngine.EventSystems
{
    /// <summary>
    /// Answers whether a press is on a UI element, as the host says (EngineHost.PointerOverUI).
    /// </summary>
    public class EventSystem
    {
        /// <summary>
        /// This always returns an instance, unlike Unity, where current is null when the scene has
        /// no EventSystem.
        /// </summary>
        public static EventSystem current { get; } = new EventSystem();

        public bool IsPointerOverGameObject() => EngineHost.PointerOverUI;
        public bool IsPointerOverGameObject(int pointerId) => EngineHost.PointerOverUI;
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Imported by a script that loads scenes through Application.LoadLevel instead.</summary>
    public static class SceneManager
    {
    }
}

namespace UnityEngine.Serialization
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class FormerlySerializedAs : Attribute
    {
        public FormerlySerializedAs(string oldName)
        {
        }
    }
}
