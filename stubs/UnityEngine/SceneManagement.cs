// Stand-in for the Unity engine (UnityEngine.SceneManagement): scenes built by host-registered builders, single and additive loads.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    internal sealed class SceneData
    {
        internal readonly string name;
        internal bool loaded = true;
        internal SceneData(string name) { this.name = name; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal SceneData data;
        public string name => data?.name;
        public bool isLoaded => data != null && data.loaded;
    }

    public static class SceneManager
    {
        static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
        static readonly List<SceneData> scenes = new List<SceneData>();
        internal static SceneData activeScene = NewDefault();
        internal static SceneData dontDestroyScene = new SceneData("DontDestroyOnLoad");

        static SceneData NewDefault()
        {
            var s = new SceneData("");
            scenes.Add(s);
            return s;
        }

        internal static void ResetScenes()
        {
            foreach (var s in scenes) s.loaded = false;
            scenes.Clear();
            activeScene = NewDefault();
            dontDestroyScene = new SceneData("DontDestroyOnLoad");
        }

        // Host API: the builder creates the scene's objects; they belong to the scene being loaded.
        public static void Register(string sceneName, Action build) => builders[sceneName] = build;
        internal static bool IsRegistered(string sceneName) => builders.ContainsKey(sceneName);

        // Inside a frame the load happens at the end of that frame (as Unity); from the host it happens at once.
        public static void LoadScene(string sceneName) => LoadScene(sceneName, LoadSceneMode.Single);

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!builders.ContainsKey(sceneName)) { Debug.LogError($"Scene {sceneName} is not built yet"); return; }
            if (EngineHost.inFrame) EngineHost.pendingLoads.Add(() => Load(sceneName, mode));
            else Load(sceneName, mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (!builders.ContainsKey(sceneName)) { Debug.LogError($"Scene {sceneName} is not built yet"); return null; }
            var op = new AsyncOperation();
            EngineHost.pendingLoads.Add(() => { Load(sceneName, mode); op.isDone = true; });
            return op;
        }

        /// <summary>
        /// Finds a scene only by its exact name among loaded scenes, and no scene otherwise;
        /// Unity's GetSceneByName also accepts the scene's asset path.
        /// </summary>
        public static Scene GetSceneByName(string name)
        {
            foreach (var s in scenes) if (s.loaded && s.name == name) return new Scene { data = s };
            return default;
        }

        public static Scene GetActiveScene() => new Scene { data = activeScene };

        static void Load(string sceneName, LoadSceneMode mode)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in EngineHost.objects.ToArray())
                    if (!go.destroyed && go.transform.parent is null && go.scene != dontDestroyScene) EngineHost.DestroyNow(go);
                foreach (var s in scenes) s.loaded = false;
                scenes.Clear();
            }
            var scene = new SceneData(sceneName);
            scenes.Add(scene);
            if (mode == LoadSceneMode.Single) activeScene = scene;
            EngineHost.Build(scene, builders[sceneName]);
        }
    }
}
