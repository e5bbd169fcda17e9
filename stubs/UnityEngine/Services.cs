// Stand-in for the Unity engine's services (UnityEngine): time, screen, input, immediate-mode GUI, logging,
// application, player preferences and WWW. Written from the game's calls; GUI calls are recorded, not drawn.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using StbImageSharp;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; private set; }
        public static float time { get; private set; }
        public static int frameCount { get; private set; }
        public static float timeScale = 1f;
        public static float timeSinceLevelLoad { get; private set; }
        public static float realtimeSinceStartup { get; private set; }

        internal static void Reset()
        {
            deltaTime = time = timeSinceLevelLoad = realtimeSinceStartup = 0f;
            frameCount = 0;
            timeScale = 1f;
        }

        internal static void Advance(float dt)
        {
            deltaTime = dt * timeScale;
            time += deltaTime;
            timeSinceLevelLoad += deltaTime;
            // Grows by each frame's dt, so it stands still between frames; Unity's value follows
            // the wall clock.
            realtimeSinceStartup += dt;
            frameCount++;
        }
    }

    public static class Screen
    {
        public static int width { get; private set; }
        public static int height { get; private set; }

        /// <summary>
        /// The fullscreen flag is ignored, and width and height stay 0 until this is called; Unity
        /// reports the window's size from the start.
        /// </summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            Screen.width = width;
            Screen.height = height;
        }
    }

    public static class Input
    {
        static Vector3 _nextPosition;
        static bool _nextPressed, _pressed, _down, _up;

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Only button 0 is tracked, so buttons 1 and 2 always read false here, while Unity reports
        /// them.
        /// </summary>
        public static bool GetMouseButton(int button) { return button == 0 && _pressed; }
        public static bool GetMouseButtonDown(int button) { return button == 0 && _down; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && _up; }

        internal static void Set(Vector3 position, bool pressed)
        {
            _nextPosition = position;
            _nextPressed = pressed;
        }

        internal static void Advance()
        {
            _down = _nextPressed && !_pressed;
            _up = !_nextPressed && _pressed;
            _pressed = _nextPressed;
            mousePosition = _nextPosition;
        }
    }

    public class GUIStyleState
    {
        public Color textColor = Color.black;
        public Texture2D background;
    }

    public class GUIStyle
    {
        public Font font;
        public int fontSize;
        public TextAnchor alignment;
        public GUIStyleState normal = new GUIStyleState();

        public static GUIStyle none { get { return new GUIStyle(); } }
    }

    public class GUIContent
    {
        public string text;
        public Texture image;

        public GUIContent() { }
        public GUIContent(string text) { this.text = text; }
        public GUIContent(Texture image) { this.image = image; }

        public static GUIContent none { get { return new GUIContent(); } }
    }

    /// <summary>Immediate-mode GUI: each call is recorded in Engine.Drawn with its rect as GUI.matrix maps it.</summary>
    public static class GUI
    {
        public static Matrix4x4 matrix = Matrix4x4.identity;
        public static Color color = Color.white;
        public static int depth;

        public static void DrawTexture(Rect position, Texture image) { Record("Texture", position, image, null, null); }

        public static void Label(Rect position, string text) { Record("Label", position, null, text, null); }
        public static void Label(Rect position, string text, GUIStyle style) { Record("Label", position, null, text, style); }

        public static bool Button(Rect position, string text) { return Button(position, new GUIContent(text), GUIStyle.none); }
        public static bool Button(Rect position, string text, GUIStyle style) { return Button(position, new GUIContent(text), style); }
        public static bool Button(Rect position, Texture image, GUIStyle style) { return Button(position, new GUIContent(image), style); }

        /// <summary>A click is the mouse button released this frame inside the rect, in GUI space.</summary>
        public static bool Button(Rect position, GUIContent content, GUIStyle style)
        {
            Record("Button", position, content.image, content.text, style);
            if (!Input.GetMouseButtonUp(0)) return false;
            Vector3 mouse = new Vector3(Input.mousePosition.x, Screen.height - Input.mousePosition.y, 0);
            return position.Contains(matrix.inverse.MultiplyPoint(mouse));
        }

        static void Record(string kind, Rect r, Texture texture, string text, GUIStyle style)
        {
            Vector3 a = matrix.MultiplyPoint(new Vector3(r.x, r.y, 0));
            Vector3 b = matrix.MultiplyPoint(new Vector3(r.xMax, r.yMax, 0));
            Engine.Drawn.Add(new DrawCall { kind = kind, rect = r, screen = new Rect(a.x, a.y, b.x - a.x, b.y - a.y), texture = texture, text = text, style = style });
        }
    }

    public static class Debug
    {
        /// <summary>
        /// Fixed true; in Unity it is false in a release build.
        /// </summary>
        public static bool isDebugBuild { get { return true; } }

        public static void Log(object message) { Write("Log", message); }
        public static void LogWarning(object message) { Write("Warning", message); }
        public static void LogError(object message) { Write("Error", message); }

        static void Write(string level, object message)
        {
            string line = level + ": " + message;
            Engine.Logs.Add(line);
            Console.WriteLine(line);
        }
    }

    /// <summary>URLs, quits and level loads are recorded for the host; no scene is loaded.</summary>
    public static class Application
    {
        public static readonly List<string> OpenedURLs = new List<string>();
        public static readonly List<string> LoadedLevels = new List<string>();
        public static int QuitCount;

        public static bool isEditor { get { return false; } }
        /// <summary>
        /// Fixed values: never the editor and always Android, whatever the host.
        /// </summary>
        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }

        public static SystemLanguage systemLanguage
        {
            get
            {
                CultureInfo culture = CultureInfo.CurrentUICulture;
                while (!culture.IsNeutralCulture && culture.Parent != culture && culture.Parent != CultureInfo.InvariantCulture)
                    culture = culture.Parent;
                SystemLanguage language;
                return Enum.TryParse(culture.EnglishName.Split(' ')[0], out language) ? language : SystemLanguage.Unknown;
            }
        }

        public static void OpenURL(string url) { OpenedURLs.Add(url); }
        public static void Quit() { QuitCount++; }
        public static void LoadLevel(string name) { LoadedLevels.Add(name); }
        public static AsyncOperation LoadLevelAsync(string name) { LoadLevel(name); return new AsyncOperation(); }
        public static AsyncOperation LoadLevelAdditiveAsync(string name) { LoadLevel(name + " (additive)"); return new AsyncOperation(); }
    }

    /// <summary>An in-memory key-value store.</summary>
    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> _values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
        public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
        public static void SetInt(string key, int value) { _values[key] = value; }
        public static void SetFloat(string key, float value) { _values[key] = value; }
        public static void SetString(string key, string value) { _values[key] = value; }
        public static bool HasKey(string key) { return _values.ContainsKey(key); }
        public static void DeleteKey(string key) { _values.Remove(key); }
        public static void DeleteAll() { _values.Clear(); }
        public static void Save() { }

        static T Get<T>(string key, T defaultValue)
        {
            object value;
            return _values.TryGetValue(key, out value) && value is T ? (T)value : defaultValue;
        }
    }

    /// <summary>A real GET over HTTP, or a file read for file:// URLs, running in the background.</summary>
    public sealed class WWW : IDisposable
    {
        static readonly HttpClient _http = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        readonly Task<byte[]> _task;
        Texture2D _texture;

        public readonly string url;

        public WWW(string url)
        {
            this.url = url;
            _task = Task.Run(() => Fetch(url));
            Engine.loading.Add(this);
        }

        static async Task<byte[]> Fetch(string url)
        {
            if (url.StartsWith("file://"))
            {
                string path = url.Substring("file://".Length);
                if (!File.Exists(path)) throw new IOException("Couldn't open file " + path);
                return File.ReadAllBytes(path);
            }
            using (HttpResponseMessage reply = await _http.GetAsync(url))
            {
                if (!reply.IsSuccessStatusCode) throw new IOException((int)reply.StatusCode + " " + reply.ReasonPhrase);
                return await reply.Content.ReadAsByteArrayAsync();
            }
        }

        public bool isDone { get { return _task.IsCompleted; } }

        public string error
        {
            get
            {
                if (!isDone || !_task.IsFaulted) return null;
                Exception e = _task.Exception.GetBaseException();
                return e is IOException ? e.Message : e.GetType().Name + ": " + e.Message;
            }
        }

        public byte[] bytes { get { return isDone && !_task.IsFaulted ? _task.Result : new byte[0]; } }

        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        /// <summary>A texture of the image's real size; what is not an image gives Unity's 8x8 question mark.</summary>
        public Texture2D texture
        {
            get
            {
                if (_texture != null) return _texture;
                ImageInfo? info = null;
                using (MemoryStream stream = new MemoryStream(bytes))
                {
                    try { info = ImageInfo.FromStream(stream); } catch (Exception) { }
                }
                _texture = info == null ? new Texture2D(8, 8) : new Texture2D(info.Value.Width, info.Value.Height);
                _texture.name = info == null ? "?" : url.Substring(url.LastIndexOf('/') + 1);
                return _texture;
            }
        }

        /// <summary>
        /// Does nothing, so a request that is still running goes on; Unity's Dispose aborts a
        /// download in progress.
        /// </summary>
        public void Dispose() { }
    }
}
