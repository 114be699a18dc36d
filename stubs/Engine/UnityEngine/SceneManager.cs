// Stand-in for UnityEngine.SceneManagement (the engine is not on these machines). Scenes are not authored: the
// player registers a builder per scene in SceneManager.SceneBuilders (key: build index or scene name) that creates
// the scene's root objects. A load takes effect at the start of the next frame, as in Unity: a single load destroys
// every object not marked DontDestroyOnLoad and builds the scene, which then owns new objects; an additive load builds
// a scene that owns what its builder creates; UnloadScene destroys a scene's objects. LoadSceneAsync reports
// progress over a few frames, stops at 0.9 while allowSceneActivation is false, then completes.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public static class SceneManager
    {
        internal sealed class SceneData
        {
            public string name;
            public int buildIndex = -1;
        }

        sealed class PendingLoad
        {
            public object key;
            public LoadSceneMode mode;
            public AsyncOperation op;
            public int frames;
        }

        // Creates a scene's root objects; keyed by build index (int) or scene name (string).
        public static readonly Dictionary<object, Action> SceneBuilders = new Dictionary<object, Action>();
        // Scene names by build index, so a scene loaded by index has its name (and the other way round).
        public static readonly List<string> BuildScenes = new List<string> { "main" };

        internal static readonly SceneData DontDestroyScene = new SceneData { name = "DontDestroyOnLoad" };
        static readonly List<SceneData> loaded = new List<SceneData>();
        static readonly List<PendingLoad> pending = new List<PendingLoad>();
        static SceneData active, building;

        static SceneManager() { Reset(); }

        internal static void Reset()
        {
            loaded.Clear();
            pending.Clear();
            active = new SceneData { name = BuildScenes.Count > 0 ? BuildScenes[0] : "main", buildIndex = 0 };
            loaded.Add(active);
            building = null;
        }

        internal static SceneData SceneForNewObjects { get { return building ?? active; } }
        internal static bool Pending { get { return pending.Count > 0; } }

        public static void LoadScene(int sceneBuildIndex) { Queue(sceneBuildIndex, LoadSceneMode.Single, null); }
        public static void LoadScene(string sceneName, LoadSceneMode mode) { Queue(sceneName, mode, null); }
        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            return Queue(sceneName, mode, new AsyncOperation());
        }

        static AsyncOperation Queue(object key, LoadSceneMode mode, AsyncOperation op)
        {
            pending.Add(new PendingLoad { key = key, mode = mode, op = op });
            return op;
        }

        // Destroys the scene's objects now; false when no loaded scene has that name.
        public static bool UnloadScene(string sceneName)
        {
            SceneData scene = loaded.Find(s => s.name == sceneName);
            if (scene == null) return false;
            Unload(scene);
            return true;
        }

        static void Unload(SceneData scene)
        {
            foreach (GameObject go in EngineLoop.objects.ToArray())
                if (!go.destroyed && go.transform.parent == null && go.scene == scene) EngineLoop.DestroyNow(go);
            loaded.Remove(scene);
        }

        // Frame start: pending loads advance; plain loads and activated async loads happen, in order.
        internal static void Update()
        {
            foreach (PendingLoad p in pending.ToArray())
            {
                if (p.op != null)
                {
                    p.frames++;
                    p.op.progress = Math.Min(0.9f, 0.3f * p.frames);
                    if (p.op.progress < 0.9f || !p.op.allowSceneActivation) return;
                }
                pending.Remove(p);
                Load(p.key, p.mode);
                if (p.op != null) { p.op.progress = 1f; p.op.isDone = true; }
            }
        }

        static void Load(object key, LoadSceneMode mode)
        {
            var scene = new SceneData();
            if (key is int index)
            {
                scene.buildIndex = index;
                scene.name = index >= 0 && index < BuildScenes.Count ? BuildScenes[index] : index.ToString();
            }
            else
            {
                scene.name = (string)key;
                scene.buildIndex = BuildScenes.IndexOf(scene.name);
            }
            if (mode == LoadSceneMode.Single)
                foreach (SceneData s in loaded.ToArray()) Unload(s);
            loaded.Add(scene);
            if (mode == LoadSceneMode.Single) active = scene;
            Action build;
            if (!SceneBuilders.TryGetValue(scene.name, out build) && scene.buildIndex >= 0) SceneBuilders.TryGetValue(scene.buildIndex, out build);
            if (build == null) return;
            building = scene;
            try { build(); }
            catch (Exception e) { EngineLoop.Report(e); }
            finally { building = null; }
        }
    }
}

