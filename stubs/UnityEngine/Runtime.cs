// Stand-in for UnityEngine's Debug, Application, Input, Scene/SceneManager, Resources, Cursor,
// QualitySettings, Screen and WWW (plain .NET replacement; no Unity here).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Debug
    {
        static void Write(string kind, object message)
        {
            string line = kind + (message == null ? "Null" : message.ToString());
            EngineHost.Log.Add(line);
            if (EngineHost.EchoLog) Console.WriteLine(line);
        }

        public static void Log(object message) { Write("", message); }
        public static void LogWarning(object message) { Write("Warning: ", message); }
        public static void LogError(object message) { Write("Error: ", message); }
        public static void LogException(Exception exception) { Write("Exception: ", exception); }
        public static void DrawRay(Vector3 start, Vector3 dir) { }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }

    public static class Application
    {
        static string dataPath;

        // Never one of the identifiers that the game's re-upload check accepts.
        public static string identifier { get { return "org.example.standin"; } }

        public static string version
        {
            get
            {
                Version v = (Assembly.GetEntryAssembly() ?? typeof(Application).Assembly).GetName().Version;
                return v == null ? "1.0" : v.ToString();
            }
        }

        public static int targetFrameRate { get; set; } = -1;

        public static string persistentDataPath
        {
            get { return dataPath ?? Path.Combine(Path.GetTempPath(), "standin-game"); }
            set { dataPath = value; }
        }

        public static void Quit()
        {
            PlayerPrefs.Save();
            EngineHost.QuitRequested = true;
        }

        [Obsolete("Use SceneManager.LoadScene")]
        public static void LoadLevel(string name) { SceneManager.LoadScene(name); }

        public static void OpenURL(string url)
        {
            Debug.Log("OpenURL: " + url);
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> fed = new HashSet<KeyCode>();
        static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();
        static Touch[] fedTouches = new Touch[0];
        static Touch[] frameTouches = new Touch[0];
        internal static Vector3 mousePositionValue;

        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static Touch[] touches { get { return frameTouches; } }
        public static Vector3 mousePosition { get { return mousePositionValue; } }

        internal static void Press(KeyCode key) { fed.Add(key); }
        internal static void SetTouches(Touch[] touches) { fedTouches = touches ?? new Touch[0]; }

        internal static void BeginFrame()
        {
            down.Clear();
            down.UnionWith(fed);
            fed.Clear();
            frameTouches = fedTouches;
            fedTouches = new Touch[0];
        }

        internal static void EndFrame() { down.Clear(); frameTouches = new Touch[0]; }

        internal static void Clear()
        {
            fed.Clear();
            down.Clear();
            fedTouches = frameTouches = new Touch[0];
        }
    }

    public static class Cursor { public static bool visible { get; set; } = true; }
    public static class QualitySettings { public static int vSyncCount { get; set; } }
    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();

        // Host side: makes an asset (a prefab, a data table) loadable by name.
        public static void Register(string name, Object asset) { assets[name] = asset; }

        public static Object Load(string path)
        {
            assets.TryGetValue(path, out Object asset);
            return asset;
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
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
        internal static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static string active;
        static string pending;
        static AsyncOperation pendingOp;

        public static Scene GetActiveScene() { return new Scene { name = active }; }

        public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }

        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!builders.ContainsKey(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
                return null;
            }
            pending = sceneName;
            pendingOp = new AsyncOperation();
            return pendingOp;
        }

        internal static void ProcessPending()
        {
            if (pending == null) return;
            string name = pending;
            AsyncOperation op = pendingOp;
            pending = null;
            pendingOp = null;
            foreach (GameObject root in Engine.roots.ToArray())
                if (!root.dontDestroy) Engine.DestroyNow(root);
            active = name;
            EngineHost.Build(builders[name]);
            op.isDone = true;
            SceneLoaded?.Invoke(name);
        }

        internal static event Action<string> SceneLoaded;

        internal static void Reset()
        {
            active = null;
            pending = null;
            pendingOp = null;
        }
    }
}

namespace UnityEngine
{
    // The obsolete WWW: a real HTTP GET (made at once, here); without a network it ends with error set.
    public class WWW
    {
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        // A file:// URL is read from disk; anything else is a real HTTP GET.
        public WWW(string url)
        {
            try
            {
                if (url.StartsWith("file://")) { text = File.ReadAllText(new Uri(url).LocalPath); return; }
                HttpResponseMessage response = client.GetAsync(url).GetAwaiter().GetResult();
                if (response.IsSuccessStatusCode) text = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                else error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e) { error = e.GetBaseException().Message; }
        }

        public bool isDone { get { return true; } }
        public string error { get; private set; }
        public string text { get; private set; } = "";
    }
}
