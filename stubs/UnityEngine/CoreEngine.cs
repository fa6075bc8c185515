// Stand-in for the Unity engine (UnityEngine): the player loop that the host drives, Time and Debug.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Time
    {
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float realtimeSinceStartup { get; internal set; }
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float timeScale { get; set; } = 1f;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            EngineHost.Output(message == null ? "Null" : message.ToString());
        }

        /// <summary>
        /// Unity logs warnings with a warning log type, but this stub only puts a text prefix on
        /// the line it sends to EngineHost.Log. A null message gives "Warning: " with nothing after
        /// it, where Debug.Log writes "Null".
        /// </summary>
        public static void LogWarning(object message)
        {
            EngineHost.Output("Warning: " + message);
        }

        /// <summary>
        /// Errors are sent as text with an "Error: " prefix rather than as a separate log type, and
        /// a null message leaves nothing after the prefix.
        /// </summary>
        public static void LogError(object message)
        {
            EngineHost.Output("Error: " + message);
        }

        /// <summary>
        /// DrawLine does nothing in this stub and ignores its color and duration, unlike Unity,
        /// which draws the line in the Scene view and, when gizmos are on, in the Game view.
        /// </summary>
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0f)
        {
        }

        /// <summary>
        /// DrawRay draws nothing here either, unlike Unity, which shows the ray from start along
        /// dir in the Scene view.
        /// </summary>
        public static void DrawRay(Vector3 start, Vector3 dir, Color color, float duration = 0f)
        {
        }
    }

    // What the engine's player does: the host and the tests drive it frame by frame.
    public static class EngineHost
    {
        private static readonly List<GameObject> gameObjects = new List<GameObject>();
        private static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>();
        private static readonly Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly HashSet<MonoBehaviour> invokers = new HashSet<MonoBehaviour>();
        internal static bool buildingAsset;
        internal static int holdActivation;
        private static List<GameObject> sceneObjects;
        private static float fixedTimeLeft;
        private static float fixedTime;
        internal static AsyncOperation pendingScene;

        // Where the data that ships with the game lies (tables, bundles); the host sets it.
        public static string DataPath = "Data";

        // Where the player's saved preferences are kept; null keeps them in memory only.
        public static string PlayerPrefsPath;

        public static string ActiveScene { get; private set; } = "";

        // Every exception that a script threw; the engine logs it and goes on, as Unity does.
        public static readonly List<Exception> Exceptions = new List<Exception>();

        // Where Debug.Log goes.
        public static Action<string> Log = Console.WriteLine;

        internal static void Output(string line)
        {
            Log?.Invoke(line);
        }

        internal static void Report(Exception e)
        {
            if (e is TargetInvocationException && e.InnerException != null)
            {
                e = e.InnerException;
            }
            Exceptions.Add(e);
            Output("Exception: " + e);
        }

        public static void RegisterScene(string name, Action builder)
        {
            scenes[name] = builder;
        }

        public static void RegisterAsset(string path, Object asset)
        {
            assets[path] = asset;
        }

        internal static Object FindAsset(string path)
        {
            Object asset;
            return assets.TryGetValue(path, out asset) ? asset : null;
        }

        internal static IEnumerable<KeyValuePair<string, Object>> Assets()
        {
            return assets;
        }

        // Builds a prefab: objects made inside build are assets, never live in a scene.
        public static GameObject CreatePrefab(string name, Action<GameObject> build)
        {
            bool outer = buildingAsset;
            buildingAsset = true;
            GameObject root = new GameObject(name);
            try
            {
                build?.Invoke(root);
            }
            finally
            {
                buildingAsset = outer;
            }
            return root;
        }

        // Loads a scene at once: used by the host to start, and by SceneManager at the end of a frame.
        public static void LoadScene(string name)
        {
            Action builder;
            if (!scenes.TryGetValue(name, out builder))
            {
                Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
                return;
            }
            foreach (GameObject go in gameObjects.ToArray())
            {
                if (go.transform.parent == null && !go.persistent && !go.isAsset)
                {
                    DestroyNow(go);
                }
            }
            ActiveScene = name;
            sceneObjects = new List<GameObject>();
            try
            {
                builder();
            }
            catch (Exception e)
            {
                Report(e);
            }
            List<GameObject> built = sceneObjects;
            sceneObjects = null;
            foreach (GameObject go in built)
            {
                RefreshObject(go);
            }
        }

        // Runs one frame of deltaTime seconds of real time.
        public static void Tick(float deltaTime)
        {
            Time.unscaledDeltaTime = deltaTime;
            Time.realtimeSinceStartup += deltaTime;
            float scaled = deltaTime * Time.timeScale;
            Time.deltaTime = scaled;

            float frameTime = Time.time + scaled;
            fixedTimeLeft += scaled;
            // Nothing limits how many fixed steps one frame may run, unlike Unity, which limits
            // catch-up with Time.maximumDeltaTime. A single Tick of 1 second with fixedDeltaTime
            // 0.02 runs FixedUpdate and Physics.Step 50 times, and Time.deltaTime is never
            // clamped.
            while (fixedTimeLeft >= Time.fixedDeltaTime && Time.fixedDeltaTime > 0f)
            {
                fixedTimeLeft -= Time.fixedDeltaTime;
                fixedTime += Time.fixedDeltaTime;
                Time.time = fixedTime;
                Time.deltaTime = Time.fixedDeltaTime;
                RunScripts("FixedUpdate");
                Physics.Step(Time.fixedDeltaTime);
            }
            Time.time = frameTime;
            Time.deltaTime = scaled;

            RunStarts();
            RunScripts("Update");
            foreach (MonoBehaviour m in invokers.ToArray())
            {
                if (!m.RunInvokes())
                {
                    invokers.Remove(m);
                }
            }
            RunCoroutines(false);
            foreach (GameObject go in gameObjects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    if (IsLive(c))
                    {
                        try
                        {
                            c.EngineUpdate(scaled);
                        }
                        catch (Exception e)
                        {
                            Report(e);
                        }
                    }
                }
            }
            RunScripts("LateUpdate");
            RunCoroutines(true);
            foreach (KeyValuePair<Object, float> d in pendingDestroys.ToArray())
            {
                if (d.Value <= Time.time)
                {
                    pendingDestroys.Remove(d);
                    DestroyNow(d.Key);
                }
            }
            AsyncOperation scene = pendingScene;
            if (scene != null && scene.allowSceneActivation)
            {
                pendingScene = null;
                LoadScene(scene.sceneName);
                scene.Finish();
            }
        }

        // Runs frames of the given step for that many seconds.
        public static void Run(float seconds, float step = 0.02f)
        {
            for (float t = 0f; t < seconds - 1e-5f; t += step)
            {
                Tick(step);
            }
        }

        // Destroys everything and starts time again: for tests.
        public static void Reset()
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                DestroyNow(go);
            }
            gameObjects.Clear();
            pendingStarts.Clear();
            pendingDestroys.Clear();
            coroutines.Clear();
            invokers.Clear();
            scenes.Clear();
            assets.Clear();
            Exceptions.Clear();
            holdActivation = 0;
            pendingScene = null;
            ActiveScene = "";
            fixedTimeLeft = 0f;
            fixedTime = 0f;
            Time.time = 0f;
            Time.realtimeSinceStartup = 0f;
            Time.timeScale = 1f;
            PlayerPrefsPath = null;
            PlayerPrefs.Clear();
            Random.ResetState();
        }

        internal static IEnumerable<GameObject> LiveGameObjects()
        {
            return gameObjects.ToArray();
        }

        internal static void Register(GameObject go)
        {
            if (!go.isAsset)
            {
                gameObjects.Add(go);
                sceneObjects?.Add(go);
            }
        }

        private static bool IsLive(Component c)
        {
            if (c.destroyed || !c.gameObject.activeInHierarchy)
            {
                return false;
            }
            MonoBehaviour m = c as MonoBehaviour;
            if (m != null)
            {
                return m.live;
            }
            return !(c is Behaviour b) || b.enabled;
        }

        private static void RunStarts()
        {
            while (pendingStarts.Count > 0)
            {
                MonoBehaviour m = pendingStarts[0];
                pendingStarts.RemoveAt(0);
                if (m.live && !m.started && !m.destroyed)
                {
                    m.started = true;
                    CallByName(m, "Start");
                }
            }
        }

        private static void RunScripts(string methodName)
        {
            foreach (GameObject go in gameObjects.ToArray())
            {
                foreach (Component c in go.components.ToArray())
                {
                    MonoBehaviour m = c as MonoBehaviour;
                    if (m != null && m.live && m.started && !m.destroyed)
                    {
                        MethodInfo method = FindMethod(m.GetType(), methodName);
                        if (method != null)
                        {
                            Call(m, method, null);
                        }
                    }
                }
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (Coroutine c in coroutines.OrderBy(c => c.waitOrder).ToArray())
            {
                if (coroutines.Contains(c) && c.Ready(endOfFrame))
                {
                    c.Step();
                }
            }
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> which)
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.owner == (object)owner && which(c))
                {
                    c.finished = true;
                    coroutines.Remove(c);
                }
            }
        }

        internal static MethodInfo FindMethod(Type type, string methodName)
        {
            string key = type.FullName + "." + methodName;
            MethodInfo found;
            if (!methods.TryGetValue(key, out found))
            {
                for (Type t = type; t != null && found == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == methodName && m.GetParameters().All(p => p.IsOptional));
                }
                methods[key] = found;
            }
            return found;
        }

        internal static void CallByName(MonoBehaviour m, string methodName)
        {
            MethodInfo method = FindMethod(m.GetType(), methodName);
            if (method != null)
            {
                Call(m, method, method.GetParameters().Select(p => p.DefaultValue).ToArray());
            }
        }

        internal static void Call(Component target, MethodInfo method, object[] args)
        {
            try
            {
                object result = method.Invoke(target, args);
                IEnumerator routine = result as IEnumerator;
                if (routine != null && target is MonoBehaviour m && m.gameObject.activeInHierarchy)
                {
                    m.StartCoroutine(routine);
                }
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static void ComponentAdded(Component c)
        {
            if (sceneObjects == null)
            {
                Refresh(c);
            }
        }

        internal static void RefreshBehaviour(Behaviour b)
        {
            if (sceneObjects == null || !sceneObjects.Contains(b.gameObject))
            {
                Refresh(b);
            }
        }

        internal static void RefreshHierarchy(GameObject go)
        {
            if (sceneObjects != null && sceneObjects.Contains(go))
            {
                return;
            }
            RefreshObject(go);
            foreach (Transform child in go.transform.children.ToArray())
            {
                RefreshHierarchy(child.gameObject);
            }
        }

        internal static void ParentChanged(GameObject go, Transform newParent)
        {
            if (newParent != null && newParent.gameObject.isAsset != go.isAsset)
            {
                MarkAsset(go, newParent.gameObject.isAsset);
            }
            RefreshHierarchy(go);
        }

        private static void MarkAsset(GameObject go, bool asset)
        {
            go.isAsset = asset;
            if (asset)
            {
                gameObjects.Remove(go);
            }
            else if (!gameObjects.Contains(go))
            {
                gameObjects.Add(go);
            }
            foreach (Transform child in go.transform.children)
            {
                MarkAsset(child.gameObject, asset);
            }
        }

        private static void RefreshObject(GameObject go)
        {
            foreach (Component c in go.components.ToArray())
            {
                Refresh(c);
            }
        }

        // Calls Awake, OnEnable and OnDisable as the component's object and its enabled state now ask.
        private static void Refresh(Component c)
        {
            if (c.destroyed || holdActivation > 0)
            {
                return;
            }
            GameObject go = c.gameObject;
            MonoBehaviour m = c as MonoBehaviour;
            if (m == null)
            {
                c.EngineActiveChanged(IsLive(c));
                return;
            }
            if (go.activeInHierarchy && !m.awoken)
            {
                m.awoken = true;
                CallByName(m, "Awake");
            }
            bool shouldLive = go.activeInHierarchy && m.enabled && !m.destroyed;
            if (shouldLive && !m.live)
            {
                m.live = true;
                CallByName(m, "OnEnable");
                if (!m.started)
                {
                    pendingStarts.Add(m);
                }
            }
            else if (!shouldLive && m.live)
            {
                m.live = false;
                CallByName(m, "OnDisable");
            }
            if (!go.activeInHierarchy)
            {
                StopCoroutines(m, co => true);
            }
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                foreach (Transform child in go.transform.children.ToArray())
                {
                    DestroyNow(child.gameObject);
                }
                foreach (Component c in go.components.ToArray())
                {
                    DestroyComponent(c);
                }
                go.destroyed = true;
                if (go.transform.parentTransform != null)
                {
                    go.transform.parentTransform.children.Remove(go.transform);
                }
                gameObjects.Remove(go);
                return;
            }
            Component component = obj as Component;
            if (component != null)
            {
                DestroyComponent(component);
                component.gameObject.components.Remove(component);
                return;
            }
            obj.destroyed = true;
        }

        private static void DestroyComponent(Component c)
        {
            MonoBehaviour m = c as MonoBehaviour;
            if (m != null)
            {
                if (m.live)
                {
                    m.live = false;
                    CallByName(m, "OnDisable");
                }
                if (m.awoken)
                {
                    CallByName(m, "OnDestroy");
                }
                StopCoroutines(m, co => true);
                m.CancelInvoke();
            }
            else
            {
                c.EngineActiveChanged(false);
            }
            c.destroyed = true;
        }
    }
}
