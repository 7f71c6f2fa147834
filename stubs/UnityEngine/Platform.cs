// Stand-in for the Unity engine's platform services: Time (simulated frames), Application
// (persistentDataPath is this game's own folder, or KNIFEGO_DATA_PATH), Resources (reads
// Resources/ beside the program), Screen, SystemInfo, Debug (standard error), Input, Handheld,
// WWW, LayerMask and RectTransformUtility. What a device would do is recorded or printed.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public sealed class Time
    {
        static float scale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static float time { get; private set; }
        public static float unscaledTime { get; private set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get => scale; set => scale = Math.Max(0f, value); }

        internal static void Advance()
        {
            unscaledDeltaTime = PlayerLoop.FrameTime;
            deltaTime = PlayerLoop.FrameTime * scale;
            time += deltaTime;
            unscaledTime += unscaledDeltaTime;
        }
        internal static void Reset()
        {
            scale = 1f; deltaTime = 0; unscaledDeltaTime = 0; time = 0; unscaledTime = 0; fixedDeltaTime = 0.02f;
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16 }

    public static class Application
    {
        public static string version = "1.0";
        public static int targetFrameRate = -1;
        /// <summary>The URLs the game asked to open, in order.</summary>
        public static readonly List<string> OpenedURLs = new List<string>();

        // the folder is made once a launch, as the engine does at start; a folder deleted later stays gone
        internal static string madeDataPath;
        public static string persistentDataPath
        {
            get
            {
                string p = Environment.GetEnvironmentVariable("KNIFEGO_DATA_PATH");
                if (string.IsNullOrEmpty(p))
                    p = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "KnifeGo");
                if (p != madeDataPath) { Directory.CreateDirectory(p); madeDataPath = p; }
                return p;
            }
        }
        public static RuntimePlatform platform =>
            OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static void OpenURL(string url)
        {
            OpenedURLs.Add(url);
            Console.WriteLine("[open url] " + url);
        }
        /// <summary>
        /// Does nothing in this stub, so the process keeps running; a Unity player build shuts the
        /// application down on this call.
        /// </summary>
        public static void Quit() { }
    }

    public static class SystemInfo
    {
        /// <summary>A stable id of this machine.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                string seed = Environment.MachineName;
                try { if (File.Exists("/etc/machine-id")) seed = File.ReadAllText("/etc/machine-id").Trim(); } catch (IOException) { }
                var h = SHA1.HashData(Encoding.UTF8.GetBytes(seed));
                return Convert.ToHexString(h).ToLowerInvariant();
            }
        }
    }

    public sealed class SleepTimeout { public const int NeverSleep = -1; public const int SystemSetting = -2; }
    public static class Screen
    {
        public static int width = 720;
        public static int height = 1280;
        public static int sleepTimeout = SleepTimeout.SystemSetting;
    }
    public static class QualitySettings { public static int vSyncCount = 1; }

    public static class Debug
    {
        public static void Log(object message) => Console.Error.WriteLine(message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
    }

    public static class Input
    {
        /// <summary>The device's tilt; a device lying flat reads zero.</summary>
        public static Vector3 acceleration = Vector3.zero;
    }

    public static class Handheld
    {
        public static int VibrateCount { get; internal set; }
        public static void Vibrate() { VibrateCount++; Console.WriteLine("[vibrate]"); }
    }

    public static class LayerMask
    {
        static readonly Dictionary<string, int> layers = new Dictionary<string, int>
        {
            ["Default"] = 0, ["TransparentFX"] = 1, ["Ignore Raycast"] = 2, ["Water"] = 4, ["UI"] = 5,
        };
        /// <summary>Gives each layer name a stable number.</summary>
        public static int NameToLayer(string name)
        {
            lock (layers)
            {
                // A name that is not in the table gets the lowest free number from 8 up and keeps
                // it, unlike Unity, which returns -1 for a layer name it does not define. For
                // example, the first unknown name gets 8 and the next gets 9.
                if (!layers.TryGetValue(name, out int n))
                {
                    n = 8;
                    while (layers.ContainsValue(n)) n++;
                    layers[name] = n;
                }
                return n;
            }
        }
    }

    public class TextAsset : Object
    {
        public string text { get; }
        public TextAsset(string text) { this.text = text; }
    }

    public static class Resources
    {
        /// <summary>The folder Resources/ beside the program.</summary>
        public static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(TextAsset))
            {
                foreach (var ext in new[] { ".json", ".txt", ".bytes" })
                {
                    string f = Path.Combine(Root, path + ext);
                    if (File.Exists(f)) return (T)(Object)new TextAsset(File.ReadAllText(f)) { name = Path.GetFileName(path) };
                }
            }
            if (typeof(T) == typeof(Sprite))
            {
                string name = Path.GetFileName(path);
                if (Atlas(Path.GetDirectoryName(path)).Contains(name)) return (T)(Object)Sprite.Create(name);
            }
            // other art is absent
            return null;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            if (typeof(T) == typeof(Sprite)) return Atlas(path).Select(n => (T)(Object)Sprite.Create(n)).ToArray();
            return Array.Empty<T>();
        }

        /// <summary>
        /// A placeholder atlas: Resources/&lt;path&gt;.txt lists the names of its blank sprites, one a line.
        /// </summary>
        static string[] Atlas(string path)
        {
            string f = Path.Combine(Root, path + ".txt");
            return File.Exists(f) ? File.ReadAllLines(f).Where(l => l.Length > 0).ToArray() : Array.Empty<string>();
        }
        /// <summary>
        /// Does nothing in this stub; in Unity it frees the asset's memory until the asset is
        /// loaded again.
        /// </summary>
        public static void UnloadAsset(Object asset) { }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }

    /// <summary>A form post, done by HttpClient.</summary>
    public class WWW : IDisposable
    {
        static readonly System.Net.Http.HttpClient http = new System.Net.Http.HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly System.Threading.Tasks.Task<string> request;
        public WWW(string url, WWWForm form)
        {
            request = Post(url, form);
        }
        static async System.Threading.Tasks.Task<string> Post(string url, WWWForm form)
        {
            var response = await http.PostAsync(url, new System.Net.Http.FormUrlEncodedContent(form.fields));
            response.EnsureSuccessStatusCode();
            return await response.Content.ReadAsStringAsync();
        }
        public bool isDone => request.IsCompleted;
        public string error => !request.IsCompleted ? null : request.IsFaulted ? request.Exception.GetBaseException().Message : request.IsCanceled ? "canceled" : null;
        public string text => request.IsCompletedSuccessfully ? request.Result : string.Empty;
        public void Dispose() { }
    }

    /// <summary>Editor drawing: nothing is drawn in a player.</summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static void DrawWireSphere(Vector3 center, float radius) { }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
            => cam == null ? new Vector2(worldPoint.x, worldPoint.y) : (Vector2)cam.WorldToScreenPoint(worldPoint);

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam == null ? new Vector3(screenPoint.x, screenPoint.y, 0) : cam.ScreenToWorldPoint(new Vector3(screenPoint.x, screenPoint.y, Math.Abs(cam.transform.position.z - rect.position.z)));
            var lp = rect.InverseTransformPoint(world);
            localPoint = new Vector2(lp.x, lp.y);
            // Always gives true in this stub, with or without a camera; Unity returns false when
            // the screen point's ray does not hit the rectangle's plane.
            return true;
        }
    }
}
