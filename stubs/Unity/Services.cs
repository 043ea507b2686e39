// Stand-in for the Unity engine's services: Time, Screen, Application, Input, Debug, PlayerPrefs (kept in a file),
// WWW/WWWForm (real HTTP), Resources (blank placeholder sprites), SceneManager and the Social sign-in front.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace UnityEngine
{
    public enum KeyCode { None, Escape }
    public enum RuntimePlatform { WindowsEditor, Android }
    public enum TextAnchor { UpperLeft, MiddleLeft, MiddleCenter, MiddleRight }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class Time
    {
        public static float fixedDeltaTime => Engine.FixedStep;
        /// <summary>Inside FixedUpdate the fixed step, as in the engine.</summary>
        public static float deltaTime => Engine.inFixed ? Engine.FixedStep : Engine.deltaTime;
        public static float unscaledDeltaTime => Engine.unscaledDelta;
    }

    public static class Screen
    {
        public static int width = 1280, height = 720;
        public static bool fullScreen;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
        public static void SetResolution(int w, int h, bool full) { width = w; height = h; fullScreen = full; }
    }

    public static class Application
    {
        /// <summary>The game's platform.</summary>
        public static RuntimePlatform platform => RuntimePlatform.Android;
        public static int targetFrameRate = -1;
        public static void Quit()
        {
            if (Engine.QuitRequested) return;
            Engine.Broadcast("OnApplicationQuit");
            PlayerPrefs.Save();
            Engine.QuitRequested = true;
        }
    }

    public static class Input
    {
        public static bool GetKeyDown(KeyCode key) => Engine.KeyDown(key);
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine("[log] " + message);
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    /// <summary>The player's preferences, kept in the file named by FilePath (one per player).</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> values;
        static string path;

        public static string FilePath
        {
            get => path;
            set { path = value; values = null; }
        }

        static Dictionary<string, string> Values
        {
            get
            {
                if (values != null) return values;
                values = path != null && File.Exists(path)
                    ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(path)) ?? new Dictionary<string, string>()
                    : new Dictionary<string, string>();
                return values;
            }
        }

        /// <summary>Reads the file again (what a restart of the game does).</summary>
        public static void Reload() => values = null;

        public static string GetString(string key) => GetString(key, string.Empty);
        public static string GetString(string key, string defaultValue) => Values.TryGetValue(key, out string v) ? v : defaultValue;
        public static void SetString(string key, string value) => Values[key] = value ?? string.Empty;
        public static bool HasKey(string key) => Values.ContainsKey(key);
        public static void DeleteKey(string key) => Values.Remove(key);
        public static void DeleteAll() => Values.Clear();
        public static void Save()
        {
            if (path == null) return;
            File.WriteAllText(path, JsonSerializer.Serialize(Values, new JsonSerializerOptions { WriteIndented = true }));
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? string.Empty));
    }

    /// <summary>A real HTTP request, sent when made: a GET, or a POST of the form's fields.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        readonly Task<string> request;

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            request = Send(url, form);
        }

        static async Task<string> Send(string url, WWWForm form)
        {
            try
            {
                HttpResponseMessage reply = form == null
                    ? await client.GetAsync(url)
                    : await client.PostAsync(url, new FormUrlEncodedContent(form.fields));
                if (!reply.IsSuccessStatusCode) return string.Empty;
                return await reply.Content.ReadAsStringAsync();
            }
            catch (Exception e)
            {
                Debug.Log("WWW " + url + ": " + e.Message);
                return string.Empty;
            }
        }

        public bool isDone => request.IsCompleted;
        /// <summary>The reply's body; empty on an error.</summary>
        public string text => request.Result;
        public void Dispose() { }
    }

    public static class Resources
    {
        static readonly Dictionary<string, Sprite> loaded = new Dictionary<string, Sprite>();
        /// <summary>The art is missing: a blank placeholder sprite named after the path.</summary>
        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(Sprite)) return null;
            lock (loaded)
            {
                if (!loaded.TryGetValue(path, out Sprite s)) loaded[path] = s = new Sprite(path);
                return (T)(Object)s;
            }
        }
    }

    /// <summary>The signed-in player of the active social platform.</summary>
    public class LocalUser
    {
        internal Func<(bool, string)> signIn = () => (false, "no social platform");
        public string id { get; internal set; } = string.Empty;
        public bool authenticated { get; internal set; }
        public void Authenticate(Action<bool, string> callback)
        {
            var (ok, error) = signIn();
            authenticated = ok;
            callback(ok, ok ? null : error);
        }
    }

    public static class Social
    {
        internal static LocalUser active = new LocalUser();
        public static LocalUser localUser => active;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>At the end of the frame the open scene's objects (but the kept ones) go and the named scene is built.</summary>
        public static void LoadScene(string sceneName) => Engine.LoadScene(sceneName);
    }
}

namespace UnityEngine.Networking
{
    /// <summary>The scripts import this namespace but use nothing from it.</summary>
    internal static class Unused { }
}
