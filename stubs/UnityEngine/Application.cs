// Stand-in for Unity's Application, Time, Debug, Input, PlayerPrefs, Resources, WWW, Handheld and GUIUtility: simulated time, file-backed prefs, host-registered assets.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319 }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }

    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
    }

    public static class Application
    {
        static string persistent = Path.Combine(Path.GetTempPath(), "UnityEngineStandIn");

        /// <summary>
        /// Unlike Unity's read-only persistentDataPath, this one can be set, and each read creates
        /// the folder, under the temp path by default.
        /// </summary>
        public static string persistentDataPath
        {
            get { Directory.CreateDirectory(persistent); return persistent; }
            set => persistent = value;
        }

        public static string streamingAssetsPath { get; set; } = Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;

        public static void LoadLevel(string name) => Engine.LoadLevel(name);

        public static AsyncOperation LoadLevelAsync(string name) => Engine.LoadLevel(name);

        /// <summary>
        /// Unlike Unity's Quit, this does not stop the process: it only sets Engine's quit flag and
        /// writes prefs to disk.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
            PlayerPrefs.Save();
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
            Engine.OpenedUrls.Add(url);
        }
    }

    public static class Time
    {
        public static float time => (float)Engine.time;
        public static float deltaTime => Engine.deltaTime;
    }

    public static class Debug
    {
        /// <summary>
        /// Always false here, whereas Unity reports true in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => false;

        public static void Log(object message) => Write("", message);
        public static void LogWarning(object message) => Write("[Warning] ", message);
        public static void LogError(object message) => Write("[Error] ", message);
        internal static void LogException(Exception e) => Write("[Exception] ", e);

        static void Write(string prefix, object message) =>
            Console.Error.WriteLine(prefix + (message?.ToString() ?? "Null").Replace("\r", "").Replace("\n", " | "));
    }

    public struct Touch
    {
        public Vector2 position { get; }
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.down.Contains(key);
        /// <summary>
        /// Mouse position and acceleration are always zero here, and GetTouch returns a default
        /// touch for any index, where Unity reads real devices.
        /// </summary>
        public static Vector3 mousePosition => Vector3.zero;
        public static Vector3 acceleration => Vector3.zero;
        public static Touch GetTouch(int index) => new Touch();
    }

    public static class Handheld
    {
        /// <summary>
        /// Only logs the path, records it and returns true, so no movie plays, unlike Unity.
        /// </summary>
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode = FullScreenMovieScalingMode.AspectFit)
        {
            Debug.Log("Handheld.PlayFullScreenMovie " + path);
            Engine.PlayedMovies.Add(path);
            return true;
        }
    }

    public static class GUIUtility
    {
        internal static string systemCopyBuffer { get; set; } = "";
    }

    public static class PlayerPrefs
    {
        class Store
        {
            public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
            public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
            public Dictionary<string, float> Floats { get; set; } = new Dictionary<string, float>();
        }

        static Store store;
        static string loadedFrom;

        static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.json");

        static Store Current
        {
            get
            {
                var file = FilePath;
                if (store != null && loadedFrom == file) return store;
                loadedFrom = file;
                store = File.Exists(file) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(file)) ?? new Store() : new Store();
                return store;
            }
        }

        internal static void Drop() { store = null; loadedFrom = null; }

        static void Remove(string key) { var s = Current; s.Strings.Remove(key); s.Ints.Remove(key); s.Floats.Remove(key); }

        public static string GetString(string key, string defaultValue = "") => Current.Strings.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetString(string key, string value) { Remove(key); Current.Strings[key] = value; }
        public static int GetInt(string key, int defaultValue = 0) => Current.Ints.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetInt(string key, int value) { Remove(key); Current.Ints[key] = value; }
        public static float GetFloat(string key, float defaultValue = 0f) => Current.Floats.TryGetValue(key, out var v) ? v : defaultValue;
        public static void SetFloat(string key, float value) { Remove(key); Current.Floats[key] = value; }
        public static bool HasKey(string key) => Current.Strings.ContainsKey(key) || Current.Ints.ContainsKey(key) || Current.Floats.ContainsKey(key);
        public static void DeleteKey(string key) => Remove(key);
        public static void DeleteAll() { var s = Current; s.Strings.Clear(); s.Ints.Clear(); s.Floats.Clear(); }

        public static void Save()
        {
            if (store == null) return;
            File.WriteAllText(loadedFrom, JsonSerializer.Serialize(store, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public class TextAsset : Object
    {
        public byte[] bytes { get; internal set; } = new byte[0];
        public string text => WWW.Decode(bytes);
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            path = path.Trim('/');
            if (Engine.prefabs.TryGetValue(path, out var prefab) && !prefab.wasDestroyed) return prefab;
            var folder = Engine.ResourcesFolder;
            var dir = folder == null ? null : Path.GetDirectoryName(Path.Combine(folder, path));
            if (dir == null || !Directory.Exists(dir)) return null;
            var leaf = Path.GetFileName(path);
            var file = Directory.GetFiles(dir).Where(f => !f.EndsWith(".meta")).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), leaf, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileName(f), leaf, StringComparison.OrdinalIgnoreCase));
            return file == null ? null : new TextAsset { name = leaf, bytes = File.ReadAllBytes(file) };
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            var prefix = path.Trim('/') + "/";
            return Engine.prefabs.Where(p => p.Key.StartsWith(prefix)).Select(p => p.Value).OfType<T>().ToArray();
        }

        /// <summary>
        /// Returns an operation that is already done and frees nothing, where Unity unloads assets.
        /// </summary>
        public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation { isDone = true };
    }

    public class WWW
    {
        readonly string url;
        public byte[] bytes { get; private set; } = new byte[0];
        public string text => Decode(bytes);
        public string error { get; private set; }
        public bool isDone { get; private set; }

        /// <summary>
        /// Unlike Unity's background WWW, this constructor blocks until the file read or HTTP
        /// request ends, so isDone is already true on return. Failures land in error instead of
        /// throwing.
        /// </summary>
        public WWW(string url)
        {
            this.url = url;
            try
            {
                if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase)) Fetch();
                else
                {
                    var path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
                    if (File.Exists(path)) bytes = File.ReadAllBytes(path);
                    else error = "Couldn't open file " + path;
                }
            }
            catch (Exception e) { error = e.Message; }
            isDone = true;
        }

        void Fetch()
        {
            bool https = url.StartsWith("https", StringComparison.OrdinalIgnoreCase);
            var proxy = (https ? Environment.GetEnvironmentVariable("https_proxy") ?? Environment.GetEnvironmentVariable("HTTPS_PROXY") : null)
                ?? Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");
            var handler = new HttpClientHandler { UseProxy = !string.IsNullOrEmpty(proxy) };
            if (handler.UseProxy) handler.Proxy = new WebProxy(proxy);
            using var client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(30) };
            var response = Task.Run(() => client.GetAsync(url)).GetAwaiter().GetResult();
            bytes = Task.Run(() => response.Content.ReadAsByteArrayAsync()).GetAwaiter().GetResult();
            if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
        }

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

        internal static string Decode(byte[] data)
        {
            var s = Encoding.UTF8.GetString(data);
            return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
        }
    }
}
