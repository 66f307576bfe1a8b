// Not a Unity API: the engine's own loop in this stand-in, which the host drives. It keeps the scenes and the live
// objects, sends the MonoBehaviour messages (Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy) in
// Unity's order, steps coroutines, destroys objects at the end of a frame, and loads the scenes that the host
// registered as builders. Written for this project.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        static int lastHandle;
        public readonly int handle = ++lastHandle;
        public string name;
        public int buildIndex = -1;
        public bool isLoaded;
        public readonly List<GameObject> roots = new List<GameObject>();
    }

    public static class EngineLoop
    {
        sealed class PendingLoad
        {
            public string name;
            public LoadSceneMode mode;
            public AsyncOperation operation;
            public SceneData unload;
        }

        static readonly List<KeyValuePair<string, Action<Scene>>> sceneBuilders = new List<KeyValuePair<string, Action<Scene>>>();
        static readonly Dictionary<string, Func<Object>> resourceFactories = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
        static readonly Dictionary<string, Object> resources = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<PendingLoad> pendingLoads = new List<PendingLoad>();
        static readonly List<KeyValuePair<float, Action>> timers = new List<KeyValuePair<float, Action>>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int creating, assetScopes;
        static SceneData building;

        internal static readonly List<SceneData> loadedScenes = new List<SceneData>();
        internal static SceneData activeScene;
        internal static SceneData DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", isLoaded = true };
        static SceneData assetScene = new SceneData { name = "Assets" };

        /// <summary>Folder that Resources.Load reads text assets from (path + .json/.txt/.bytes).</summary>
        public static string ResourcesFolder;
        /// <summary>Called once a frame after LateUpdate, for stand-ins that animate (tweens) or tick (containers).</summary>
        public static event Action onFrame;
        /// <summary>Called after Reset, so that stand-ins keeping static state (ProjectContext) drop it.</summary>
        public static event Action onReset;
        public static bool QuitRequested { get; private set; }

        static EngineLoop() { Reset(); }

        public static void RegisterScene(string name, Action<Scene> build)
        {
            sceneBuilders.RemoveAll(p => p.Key == name);
            sceneBuilders.Add(new KeyValuePair<string, Action<Scene>>(name, build));
        }
        internal static int SceneIndex(string name) { return sceneBuilders.FindIndex(p => p.Key == name); }
        internal static string SceneName(int index) { return index >= 0 && index < sceneBuilders.Count ? sceneBuilders[index].Key : null; }
        public static IEnumerable<string> SceneNames { get { return sceneBuilders.Select(p => p.Key); } }

        /// <summary>Registers an asset for Resources.Load: the factory runs once, inside an asset scope.</summary>
        public static void RegisterResource(string path, Func<Object> factory)
        {
            resourceFactories[path] = factory;
            resources.Remove(path);
        }
        internal static Object LoadResource(string path)
        {
            if (resources.TryGetValue(path, out var o) && o != null) return o;
            if (!resourceFactories.TryGetValue(path, out var f)) return null;
            using (AssetScope()) o = f();
            resources[path] = o;
            return o;
        }
        internal static IEnumerable<string> ResourcePaths { get { return resourceFactories.Keys; } }

        /// <summary>GameObjects created inside this scope are assets (prefabs): they belong to no loaded scene and get no messages.</summary>
        public static IDisposable AssetScope() { assetScopes++; return new Scope(() => assetScopes--); }
        sealed class Scope : IDisposable
        {
            Action end;
            public Scope(Action end) { this.end = end; }
            public void Dispose() { end?.Invoke(); end = null; }
        }

        internal static SceneData SceneForNewObjects
        {
            get { return assetScopes > 0 ? assetScene : building ?? activeScene ?? DontDestroyScene; }
        }

        // ---- lifecycle -------------------------------------------------------------------------------------------

        static readonly List<GameObject> createdDuringSuspend = new List<GameObject>();
        internal static void Created(GameObject go) { }
        internal static void BeginCreate() { creating++; }
        internal static void EndCreate() { creating--; }

        static bool Live(GameObject go) { return go.sceneData.isLoaded && !go.destroyed; }

        internal static void ComponentAdded(Component c)
        {
            if (creating > 0 || building != null) return;
            if (c is MonoBehaviour mb && Live(c.gameObject) && c.gameObject.activeInHierarchy) Wake(mb);
        }

        static int Order(MonoBehaviour mb)
        {
            var a = mb.GetType().GetCustomAttribute<DefaultExecutionOrder>(true);
            return a != null ? a.order : 0;
        }

        internal static void Awaken(IEnumerable<GameObject> created)
        {
            var list = created.Where(g => Live(g) && g.activeInHierarchy)
                .SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
            foreach (var mb in list.OrderBy(Order).ToList()) Wake(mb);
        }

        static void Wake(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                behaviours.Add(mb);
                Message(mb, "Awake", null);
            }
            if (mb.enabled && !mb.enabledCalled && mb.gameObject.activeInHierarchy)
            {
                mb.enabledCalled = true;
                Message(mb, "OnEnable", null);
            }
        }

        static void Sleep(MonoBehaviour mb)
        {
            if (mb.enabledCalled)
            {
                mb.enabledCalled = false;
                Message(mb, "OnDisable", null);
            }
        }

        internal static void ActivationChanged(GameObject go, bool nowActive)
        {
            if (!Live(go) || building != null || creating > 0) return;
            var all = go.transform.SelfAndDescendants(true).Select(t => t.gameObject).ToList();
            if (nowActive)
            {
                foreach (var mb in all.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<MonoBehaviour>()).OrderBy(Order).ToList())
                    Wake(mb);
            }
            else
            {
                foreach (var mb in all.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList())
                {
                    Sleep(mb);
                    mb.StopAllCoroutines();
                }
            }
        }

        internal static void EnabledChanged(MonoBehaviour mb, bool value)
        {
            if (!Live(mb.gameObject) || building != null || creating > 0) return;
            if (value) Wake(mb); else Sleep(mb);
        }

        // Calls the target's method of that name (taking no argument or one); false when it has none. An
        // AnimationEvent argument is passed as Unity passes it: itself, or the parameter that the method's type takes.
        internal static bool Message(object target, string method, object arg)
        {
            var type = target.GetType();
            if (!messages.TryGetValue((type, method), out var m))
            {
                for (var t = type; t != null && m == null; t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == method && x.GetParameters().Length <= 1 && !x.IsGenericMethodDefinition);
                messages[(type, method)] = m;
            }
            if (m == null) return false;
            try
            {
                var ps = m.GetParameters();
                if (ps.Length == 1 && arg is AnimationEvent ev) arg = ev.ArgumentFor(ps[0].ParameterType);
                var result = m.Invoke(target, ps.Length == 0 ? null : new[] { arg ?? (ps[0].ParameterType.IsValueType ? Activator.CreateInstance(ps[0].ParameterType) : null) });
                if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return true;
        }

        // ---- destruction -----------------------------------------------------------------------------------------

        internal static void QueueDestroy(Object o) { if (!destroyQueue.Contains(o)) destroyQueue.Add(o); }

        internal static void DestroyNow(Object o)
        {
            if (o.destroyed) return;
            if (o is GameObject go)
            {
                foreach (var t in go.transform.SelfAndDescendants(true).Reverse().ToList())
                {
                    foreach (var c in t.gameObject.components.ToList()) DestroyComponent(c);
                    t.gameObject.destroyed = true;
                }
                var parent = go.transform.parent;
                if (parent != null) parent.children.Remove(go.transform);
                else go.sceneData.roots.Remove(go);
            }
            else if (o is Component c)
            {
                if (c is Transform) { DestroyNow(c.gameObject); return; }
                DestroyComponent(c);
                c.gameObject.components.Remove(c);
            }
            else
            {
                o.destroyed = true;
                Message(o, "OnDestroy", null);
            }
        }

        static void DestroyComponent(Component c)
        {
            if (c.destroyed) return;
            if (c is MonoBehaviour mb)
            {
                if (mb.awoken)
                {
                    Sleep(mb);
                    mb.StopAllCoroutines();
                    Message(mb, "OnDestroy", null);
                }
                behaviours.Remove(mb);
            }
            c.destroyed = true;
        }

        public static void After(float seconds, Action action) { timers.Add(new KeyValuePair<float, Action>(Time.time + seconds, action)); }

        // ---- scenes ----------------------------------------------------------------------------------------------

        internal static AsyncOperation Load(string name, LoadSceneMode mode)
        {
            if (SceneIndex(name) < 0) throw new ArgumentException("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings");
            var op = new AsyncOperation();
            pendingLoads.Add(new PendingLoad { name = name, mode = mode, operation = op });
            return op;
        }

        internal static AsyncOperation Unload(SceneData scene)
        {
            var op = new AsyncOperation();
            pendingLoads.Add(new PendingLoad { unload = scene, operation = op });
            return op;
        }

        static void RunPendingLoads()
        {
            var loads = pendingLoads.ToList();
            pendingLoads.Clear();
            foreach (var load in loads)
            {
                if (load.unload != null) UnloadNow(load.unload);
                else LoadNow(load.name, load.mode);
                load.operation.Finish();
            }
        }

        static void UnloadNow(SceneData scene)
        {
            foreach (var root in scene.roots.ToList()) DestroyNow(root);
            scene.isLoaded = false;
            loadedScenes.Remove(scene);
            if (activeScene == scene) activeScene = loadedScenes.FirstOrDefault();
            SceneManager.RaiseUnloaded(new Scene(scene));
        }

        /// <summary>Loads a registered scene now: runs its builder, then wakes its objects as Unity does after a load.</summary>
        public static Scene LoadNow(string name, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
                foreach (var s in loadedScenes.ToList()) UnloadNow(s);
            var scene = new SceneData { name = name, buildIndex = SceneIndex(name), isLoaded = true };
            loadedScenes.Add(scene);
            if (mode == LoadSceneMode.Single || activeScene == null) activeScene = scene;
            var previous = building;
            building = scene;
            try { sceneBuilders[scene.buildIndex].Value(new Scene(scene)); }
            finally { building = previous; }
            if (mode == LoadSceneMode.Single) Time.levelLoadTime = Time.time;
            Awaken(scene.roots.SelectMany(r => r.transform.SelfAndDescendants(true)).Select(t => t.gameObject).ToList());
            SceneManager.RaiseLoaded(new Scene(scene), mode);
            return new Scene(scene);
        }

        internal static IEnumerable<GameObject> LoadedObjects(bool activeOnly)
        {
            return loadedScenes.Concat(new[] { DontDestroyScene }).ToList()
                .SelectMany(s => s.roots.ToList())
                .SelectMany(r => r.transform.SelfAndDescendants(!activeOnly))
                .Select(t => t.gameObject)
                .Where(g => !g.destroyed);
        }

        // ---- the frame -------------------------------------------------------------------------------------------

        /// <summary>Runs one frame of deltaTime seconds (real seconds; Time.timeScale scales it).</summary>
        public static void RunFrame(float deltaTime)
        {
            Time.unscaledDeltaTime = deltaTime;
            Time.deltaTime = deltaTime * Time.timeScale;
            Time.time += Time.deltaTime;
            Time.unscaledTime += deltaTime;
            Time.frameCount++;

            RunPendingLoads();
            foreach (var t in timers.Where(t => t.Key <= Time.time).ToList())
            {
                timers.Remove(t);
                t.Value();
            }
            foreach (var mb in behaviours.ToList())
                if (!mb.started && !mb.destroyed && mb.isActiveAndEnabled)
                {
                    mb.started = true;
                    Message(mb, "Start", null);
                }
            foreach (var mb in behaviours.ToList())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Message(mb, "Update", null);
            StepCoroutines(false);
            foreach (var mb in behaviours.ToList())
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Message(mb, "LateUpdate", null);
            onFrame?.Invoke();
            StepCoroutines(true);
            foreach (var o in destroyQueue.ToList())
            {
                destroyQueue.Remove(o);
                DestroyNow(o);
            }
        }

        static void StepCoroutines(bool endOfFrame)
        {
            foreach (var mb in behaviours.ToList())
                foreach (var c in mb.coroutines.ToList())
                    if (!mb.destroyed && c.Ready(endOfFrame)) c.Advance();
        }

        /// <summary>Runs frames of deltaTime until the condition holds or maxFrames ran; returns whether it holds.</summary>
        public static bool RunUntil(Func<bool> condition, int maxFrames, float deltaTime = 0.05f)
        {
            for (int i = 0; i < maxFrames && !condition(); i++) RunFrame(deltaTime);
            return condition();
        }

        internal static void RequestQuit()
        {
            QuitRequested = true;
            foreach (var mb in behaviours.ToList()) Message(mb, "OnApplicationQuit", null);
            // then Unity destroys what is loaded (OnDisable, OnDestroy)
            foreach (var root in loadedScenes.Concat(new[] { DontDestroyScene }).SelectMany(s => s.roots).ToList()) DestroyNow(root);
            PlayerPrefs.Save();
        }

        /// <summary>Drops every scene, object, registration and the frame clock (used between tests).</summary>
        public static void Reset()
        {
            foreach (var s in loadedScenes.ToList()) UnloadNow(s);
            foreach (var r in DontDestroyScene.roots.ToList()) DestroyNow(r);
            sceneBuilders.Clear();
            resourceFactories.Clear();
            resources.Clear();
            behaviours.Clear();
            destroyQueue.Clear();
            pendingLoads.Clear();
            timers.Clear();
            activeScene = null;
            assetScene = new SceneData { name = "Assets" };
            DontDestroyScene = new SceneData { name = "DontDestroyOnLoad", isLoaded = true };
            Time.time = Time.unscaledTime = 0f;
            Time.timeScale = 1f;
            Time.frameCount = 0;
            QuitRequested = false;
            onReset?.Invoke();
        }
    }
}
