// Stand-in for the Unity engine (UnityEngine): scenes, Application, PlayerPrefs, Resources, asset bundles and WWW.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        internal string sceneName;

        public bool isDone { get; private set; }
        /// <summary>
        /// Reads 0.9 from the start until Finish sets 1, unlike Unity, where progress climbs from 0
        /// as the scene loads.
        /// </summary>
        public float progress { get; private set; } = 0.9f;
        public bool allowSceneActivation { get; set; } = true;

        internal void Finish()
        {
            progress = 1f;
            isDone = true;
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static int targetFrameRate { get; set; }

        public static string persistentDataPath
        {
            // A fixed folder under the system temp path, unlike Unity's per-platform location.
            get { return Path.Combine(Path.GetTempPath(), "game-persistent"); }
        }

        public static string loadedLevelName
        {
            get { return EngineHost.ActiveScene; }
        }

        /// <summary>
        /// Always reports a local-network connection, unlike Unity, which reflects the device's
        /// actual network state.
        /// </summary>
        public static NetworkReachability internetReachability { get; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        public static void Quit()
        {
            // Only logs; Unity closes the built player.
            Debug.Log("Application.Quit");
        }

        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL " + url);
        }

        // Nothing is drawn: the screenshot is a blank image file.
        public static void CaptureScreenshot(string filename)
        {
            Directory.CreateDirectory(persistentDataPath);
            File.WriteAllBytes(Path.Combine(persistentDataPath, filename), new byte[0]);
        }
    }

    public static class PlayerPrefs
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private static string loadedFrom;

        private static Dictionary<string, string> Values()
        {
            if (EngineHost.PlayerPrefsPath != loadedFrom)
            {
                values.Clear();
                loadedFrom = EngineHost.PlayerPrefsPath;
                // With no path set, values live only in memory.
                if (loadedFrom != null && File.Exists(loadedFrom))
                {
                    foreach (string line in File.ReadAllLines(loadedFrom))
                    {
                        int tab = line.IndexOf('\t');
                        values[Uri.UnescapeDataString(line.Substring(0, tab))] = Uri.UnescapeDataString(line.Substring(tab + 1));
                    }
                }
            }
            return values;
        }

        private static void Set(string key, string value)
        {
            Values()[key] = value;
            if (loadedFrom != null)
            {
                // Every set rewrites the whole file, where Unity writes preferences to disk on
                // Save or on quit.
                File.WriteAllLines(loadedFrom, values.Select(p => Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(p.Value)));
            }
        }

        internal static void Clear()
        {
            values.Clear();
            loadedFrom = null;
        }

        public static void SetInt(string key, int value)
        {
            Set(key, value.ToString());
        }

        public static void SetString(string key, string value)
        {
            Set(key, value);
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string value;
            int result;
            return Values().TryGetValue(key, out value) && int.TryParse(value, out result) ? result : defaultValue;
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            string value;
            return Values().TryGetValue(key, out value) ? value : defaultValue;
        }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        public TextAsset(string text)
        {
            this.text = text;
        }
    }

    public static class Resources
    {
        // A registered asset, or a text asset from the data folder; a GameObject also answers for its components.
        private static Object Find(string path, Type type)
        {
            Object asset = EngineHost.FindAsset(path);
            if (asset == null && type == typeof(TextAsset))
            {
                string file = Directory.Exists(EngineHost.DataPath)
                    ? Directory.GetFiles(EngineHost.DataPath).FirstOrDefault(f => Path.GetFileNameWithoutExtension(f) == path)
                    : null;
                asset = file == null ? null : new TextAsset(File.ReadAllText(file)) { name = path };
            }
            return As(asset, type);
        }

        internal static Object As(Object asset, Type type)
        {
            GameObject go = asset as GameObject;
            if (go != null && typeof(Component).IsAssignableFrom(type))
            {
                return go.GetComponent(type);
            }
            return asset != null && type.IsInstanceOfType(asset) ? asset : null;
        }

        public static Object Load(string path)
        {
            return Find(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            return Find(path, systemTypeInstance);
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Find(path, typeof(T));
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            return EngineHost.Assets()
                .Where(p => p.Key.StartsWith(path + "/", StringComparison.Ordinal))
                .Select(p => As(p.Value, typeof(T)))
                .Where(a => a != null)
                .Cast<T>()
                .ToArray();
        }
    }

    // A bundle file is a text file naming, a line each, the registered assets it holds.
    public class AssetBundle : Object
    {
        private readonly HashSet<string> assetNames;

        internal AssetBundle(string text)
        {
            assetNames = new HashSet<string>(text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0));
        }

        public Object LoadAsset(string name)
        {
            return assetNames.Contains(name) ? EngineHost.FindAsset(name) : null;
        }

        /// <summary>
        /// Does nothing here, unlike Unity, which frees the bundle and, when passed true, its
        /// loaded objects too.
        /// </summary>
        public void Unload(bool unloadAllLoadedObjects)
        {
        }
    }

    public class WWW : IDisposable
    {
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
        private readonly Task<HttpResponseMessage> request;
        private byte[] body;
        private string failure;

        public WWW(string url)
        {
            request = client.GetAsync(url);
        }

        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            // The version is ignored and nothing is cached, so every call downloads again.
            return new WWW(url);
        }

        // The answer is awaited where it is first asked for, so a download takes the same frames on every run.
        public bool isDone
        {
            // Blocks until the response arrives, so isDone is never false here, unlike Unity,
            // where it stays false while downloading.
            get
            {
                ((IAsyncResult)request).AsyncWaitHandle.WaitOne();
                if (body == null && failure == null)
                {
                    if (request.IsFaulted || request.IsCanceled)
                    {
                        failure = request.Exception?.GetBaseException().Message ?? "canceled";
                    }
                    else if (!request.Result.IsSuccessStatusCode)
                    {
                        failure = (int)request.Result.StatusCode + " " + request.Result.ReasonPhrase;
                    }
                    else
                    {
                        body = request.Result.Content.ReadAsByteArrayAsync().Result;
                        responseHeaders = request.Result.Headers.Concat(request.Result.Content.Headers)
                            .ToDictionary(h => h.Key.ToUpperInvariant(), h => string.Join(", ", h.Value));
                    }
                }
                return true;
            }
        }

        public float progress
        {
            get { return isDone ? 1f : 0f; }
        }

        public string error
        {
            get { return isDone ? failure : null; }
        }

        public string text
        {
            get { return isDone && body != null ? System.Text.Encoding.UTF8.GetString(body) : ""; }
        }

        public Dictionary<string, string> responseHeaders { get; private set; } = new Dictionary<string, string>();

        public AssetBundle assetBundle
        {
            get { return isDone && body != null ? new AssetBundle(text) : null; }
        }

        public void Dispose()
        {
        }
    }
}
