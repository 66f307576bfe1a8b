// Stand-in for UnityEngine.SceneManagement (Unity engine): scenes are the builders the host registered with
// EngineLoop.RegisterScene, in build-index order; loads happen at the start of the next frame, as in Unity.
// Written for this project.
using System;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single = 0, Additive = 1 }

    public struct Scene
    {
        internal readonly SceneData data;
        internal Scene(SceneData data) { this.data = data; }
        public string name { get { return data?.name; } }
        public int buildIndex { get { return data != null ? data.buildIndex : -1; } }
        public bool isLoaded { get { return data != null && data.isLoaded; } }
        public int handle { get { return data != null ? data.handle : 0; } }
        public int rootCount { get { return data != null ? data.roots.Count : 0; } }
        public bool IsValid() { return data != null; }
        public GameObject[] GetRootGameObjects() { return data != null ? data.roots.Where(g => !g.destroyed).ToArray() : new GameObject[0]; }
        public static bool operator ==(Scene a, Scene b) { return a.data == b.data; }
        public static bool operator !=(Scene a, Scene b) { return a.data != b.data; }
        public override bool Equals(object o) { return o is Scene s && s.data == data; }
        public override int GetHashCode() { return handle; }
    }

    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static event Action<Scene> sceneUnloaded;
        internal static void RaiseLoaded(Scene s, LoadSceneMode mode) { sceneLoaded?.Invoke(s, mode); }
        internal static void RaiseUnloaded(Scene s) { sceneUnloaded?.Invoke(s); }

        public static int sceneCount { get { return EngineLoop.loadedScenes.Count; } }
        public static int sceneCountInBuildSettings { get { return EngineLoop.SceneNames.Count(); } }
        public static Scene GetActiveScene() { return new Scene(EngineLoop.activeScene); }
        public static bool SetActiveScene(Scene scene)
        {
            if (!scene.isLoaded) return false;
            EngineLoop.activeScene = scene.data;
            return true;
        }
        public static Scene GetSceneAt(int index) { return new Scene(EngineLoop.loadedScenes[index]); }
        public static Scene GetSceneByName(string name) { return new Scene(EngineLoop.loadedScenes.FirstOrDefault(s => s.name == name)); }
        public static Scene GetSceneByBuildIndex(int index) { return new Scene(EngineLoop.loadedScenes.FirstOrDefault(s => s.buildIndex == index)); }

        public static void LoadScene(string sceneName) { LoadScene(sceneName, LoadSceneMode.Single); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { EngineLoop.Load(sceneName, mode); }
        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { LoadScene(EngineLoop.SceneName(sceneBuildIndex), mode); }
        public static AsyncOperation LoadSceneAsync(string sceneName) { return LoadSceneAsync(sceneName, LoadSceneMode.Single); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode) { return EngineLoop.Load(sceneName, mode); }
        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) { return LoadSceneAsync(EngineLoop.SceneName(sceneBuildIndex), mode); }
        public static AsyncOperation UnloadSceneAsync(string sceneName) { return UnloadSceneAsync(GetSceneByName(sceneName)); }
        public static AsyncOperation UnloadSceneAsync(int sceneBuildIndex) { return UnloadSceneAsync(GetSceneByBuildIndex(sceneBuildIndex)); }
        public static AsyncOperation UnloadSceneAsync(Scene scene) { return scene.isLoaded ? EngineLoop.Unload(scene.data) : null; }
    }
}
