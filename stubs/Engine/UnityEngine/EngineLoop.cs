// Stand-in for the Unity player loop (the engine is not on these machines): EngineLoop owns the live objects and
// runs frames in simulated time. Order of a frame: time step, key edges, pending scene loads, Start (before a
// script's first Update), FixedUpdate (+ WaitForFixedUpdate), Update, coroutines, OnFrame, LateUpdate,
// end-of-frame coroutines, destroy queue. Exceptions thrown by game scripts are logged (as Unity does) and kept in
// Errors.
using System;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class EngineLoop
    {
        public const float FrameStep = 1f / 30f;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        static string projectRoot, persistentDataPath;
        static float fixedLag;// game time not yet run by FixedUpdate steps

        // Things that report busy keep RunUntilIdle running (stand-ins of tweens and transitions add theirs).
        public static readonly List<Func<bool>> BusySources = new List<Func<bool>>();
        // Called every frame after Update.
        public static event Action OnFrame;
        // Exceptions thrown by game code called from the loop (also printed to stderr).
        public static readonly List<Exception> Errors = new List<Exception>();
        // No Debug.Log output (also when the environment has GAME_LOG=0).
        public static bool Quiet { get; set; } = Environment.GetEnvironmentVariable("GAME_LOG") == "0";

        // Folder holding Assets/ (Resources and StreamingAssets).
        public static string ProjectRoot
        {
            get { return projectRoot ?? (projectRoot = FindProjectRoot()); }
            set { projectRoot = value; }
        }
        static string FindProjectRoot()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                    if (Directory.Exists(Path.Combine(d.FullName, "Assets", "Resources"))) return d.FullName;
            return Directory.GetCurrentDirectory();
        }

        // Application.persistentDataPath: GAME_DATA_DIR, else a folder under the user's home.
        public static string PersistentDataPath
        {
            get
            {
                if (persistentDataPath == null)
                {
                    persistentDataPath = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
                    if (string.IsNullOrEmpty(persistentDataPath))
                        persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".local", "share", "hylm");
                }
                Directory.CreateDirectory(persistentDataPath);
                return persistentDataPath;
            }
            set { persistentDataPath = value; PlayerPrefs.Reload(); }
        }

        // Destroys every object and clears time, input, PlayerPrefs cache, loaded assets and scenes.
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray())
                if (!go.destroyed && go.transform.parent == null) DestroyNow(go);
            objects.Clear();
            behaviours.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            Errors.Clear();
            Time.Reset();
            fixedLag = 0;
            Input.Reset();
            PlayerPrefs.Reload();
            Resources.Clear();
            SceneManager.Reset();
            Application.platform = RuntimePlatform.Android;
            Random.InitState(0);
            UnityEngine.EventSystems.EventSystem.current = null;
        }

        public static void PressKey(KeyCode key) { Input.Press(key); }

        // Holds the key down from the next frame on for that much simulated time (a long press of the remote).
        public static void HoldKey(KeyCode key, float seconds) { Input.Hold(key, Math.Max(1, (int)Math.Ceiling(seconds / FrameStep))); }

        public static void Frame()
        {
            Time.Advance(FrameStep);
            Input.BeginFrame();
            SceneManager.Update();
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (!mb.started && Runs(mb)) { mb.started = true; mb.Message("Start"); }
            float frameDelta = Time.deltaTime;
            for (fixedLag += frameDelta; fixedLag >= Time.fixedDeltaTime - 1e-6f; fixedLag -= Time.fixedDeltaTime)
            {
                Time.deltaTime = Time.fixedDeltaTime;
                CallAll("FixedUpdate");
                ResumeCoroutines(Coroutine.Phase.Fixed);
            }
            Time.deltaTime = frameDelta;
            CallAll("Update");
            ResumeCoroutines(Coroutine.Phase.Update);
            try { OnFrame?.Invoke(); } catch (Exception e) { Report(e); }
            CallAll("LateUpdate");
            ResumeCoroutines(Coroutine.Phase.EndOfFrame);
            foreach (var item in destroyQueue.ToArray())
                if (item.Value <= Time.time) { destroyQueue.Remove(item); DestroyNow(item.Key); }
            behaviours.RemoveAll(mb => mb.destroyed);
            objects.RemoveAll(go => go.destroyed);
            coroutines.RemoveAll(co => co.finished);
        }

        // Runs frames for that much simulated (unscaled) time.
        public static void RunFor(float seconds)
        {
            for (int i = 0, n = (int)Math.Ceiling(seconds / FrameStep - 1e-4); i < n; i++) Frame();
        }

        // Runs until nothing has reported busy for IdleFrames frames (a person's beat between two presses of the
        // remote, in which Time.realtimeSinceStartup moves on as it would on a device); false when maxSeconds ran out.
        public const int IdleFrames = 9;
        public static bool RunUntilIdle(float maxSeconds = 30f)
        {
            int idle = 0;
            for (float t = 0; t < maxSeconds; t += FrameStep)
            {
                idle = Busy() ? 0 : idle + 1;
                if (idle > IdleFrames) return true;
                Frame();
            }
            return !Busy();
        }

        static bool Busy()
        {
            if (Input.Pending || SceneManager.Pending || destroyQueue.Count > 0) return true;
            foreach (Coroutine co in coroutines) if (co.Busy) return true;
            foreach (Func<bool> source in BusySources.ToArray()) if (source()) return true;
            return false;
        }

        static bool Runs(MonoBehaviour mb) { return !mb.destroyed && mb.enabled && mb.gameObject.activeInHierarchy; }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
                if (mb.started && Runs(mb)) mb.Message(message);
        }

        static void ResumeCoroutines(Coroutine.Phase phase)
        {
            foreach (Coroutine co in coroutines.ToArray())
                if (co.Ready(phase)) co.Step();
        }

        // Calls a script's message; an IEnumerator result runs as a coroutine (e.g. IEnumerator Start).
        internal static void Invoke(MonoBehaviour mb, MethodInfo m)
        {
            try
            {
                object result = m.Invoke(mb, null);
                if (result is System.Collections.IEnumerator routine) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e) { Report(e.InnerException); }
        }

        public static void Report(Exception e)
        {
            Errors.Add(e);
            Console.Error.WriteLine("[exception] " + e);
        }

        internal static void QueueDestroy(Object obj, float at) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, at)); }

        internal static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.children.ToArray()) DestroyNow(child.gameObject);
                foreach (Component c in go.components.ToArray()) DestroyComponent(c);
                go.destroyed = true;
                go.transform.destroyed = true;
                Transform parent = go.transform.parent;
                if (parent != null) parent.children.Remove(go.transform);
            }
            else if (obj is Component c)
            {
                if (!(c is Transform)) { DestroyComponent(c); c.gameObject.components.Remove(c); }
            }
            else obj.destroyed = true;
        }

        static void DestroyComponent(Component c)
        {
            if (c is MonoBehaviour mb)
            {
                mb.StopAllCoroutines();
                if (mb.enableCalled) { mb.enableCalled = false; mb.Message("OnDisable"); }
                if (mb.awoken) mb.Message("OnDestroy");
            }
            if (!(c is Transform)) c.destroyed = true;
        }
    }
}
