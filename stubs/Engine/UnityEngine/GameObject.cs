// Stand-in for UnityEngine.GameObject (the engine is not on these machines): a named node of the object tree
// holding components, with its active state, the scene it belongs to, Find and SendMessage.
using System;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal bool isAsset;          // a loaded prefab template: not in any scene, its scripts never run
        internal SceneManager.SceneData scene;
        readonly Transform tr;

        /// <summary>
        /// Any string is kept as the tag in this stub, while Unity throws when the tag is not
        /// defined in its tag list.
        /// </summary>
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept as the layer here, while Unity accepts only layers 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            tr = new Transform();
            tr.Attach(this);
            this.components.Add(tr);
            isAsset = Resources.buildingAsset;
            if (!isAsset) { scene = SceneManager.SceneForNewObjects; EngineLoop.objects.Add(this); }
            foreach (Type t in components) AddComponent(t);
        }

        public Transform transform { get { return tr; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfValue; } }
        public bool activeInHierarchy
        {
            get { return !isAsset && activeSelfValue && (tr.parent == null || tr.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (value == activeSelfValue) return;
            var before = ActiveStates();
            activeSelfValue = value;
            ApplyActiveChanges(before);
        }

        // Snapshot of activeInHierarchy for this subtree, used to run OnEnable/OnDisable on what changed.
        internal List<KeyValuePair<GameObject, bool>> ActiveStates()
        {
            var list = new List<KeyValuePair<GameObject, bool>>();
            Collect(this, list);
            return list;
        }
        static void Collect(GameObject go, List<KeyValuePair<GameObject, bool>> list)
        {
            list.Add(new KeyValuePair<GameObject, bool>(go, go.activeInHierarchy));
            foreach (Transform c in go.tr.children) Collect(c.gameObject, list);
        }
        internal static void ApplyActiveChanges(List<KeyValuePair<GameObject, bool>> before)
        {
            foreach (var p in before)
            {
                GameObject go = p.Key;
                if (go.destroyed) continue;
                bool now = go.activeInHierarchy;
                if (now == p.Value) continue;
                foreach (Component c in go.components.ToArray())
                    if (c is MonoBehaviour mb)
                    {
                        if (now) mb.OnBecameActive();
                        else mb.OnBecameInactive();
                    }
            }
        }

        // Runs Awake/OnEnable on a freshly built tree that is active (Instantiate).
        internal void Activate()
        {
            var list = new List<KeyValuePair<GameObject, bool>>();
            Collect(this, list);
            for (int i = 0; i < list.Count; i++) list[i] = new KeyValuePair<GameObject, bool>(list[i].Key, false);
            ApplyActiveChanges(list);
        }

        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.type) == null) AddComponent(r.type);
            var c = (Component)Activator.CreateInstance(type, true);
            c.Attach(this);
            components.Add(c);
            if (c is MonoBehaviour mb && activeInHierarchy) mb.OnBecameActive();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components) if (c is T t && !c.destroyed) return t;
            return default(T);
        }
        public Component GetComponent(Type type)
        {
            foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
            return null;
        }
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
        public T GetComponentInChildren<T>(bool includeInactive)
        {
            if (!includeInactive && !activeInHierarchy) return default(T);
            T own = GetComponent<T>();
            if (own != null) return own;
            foreach (Transform c in tr.children)
            {
                T found = c.gameObject.GetComponentInChildren<T>(includeInactive);
                if (found != null) return found;
            }
            return default(T);
        }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var list = new List<T>();
            CollectInChildren(includeInactive, list);
            return list.ToArray();
        }
        void CollectInChildren<T>(bool includeInactive, List<T> list)
        {
            if (!includeInactive && !activeInHierarchy) return;
            list.AddRange(GetComponents<T>());
            foreach (Transform c in tr.children) c.gameObject.CollectInChildren(includeInactive, list);
        }
        public T[] GetComponents<T>()
        {
            var list = new List<T>();
            foreach (Component c in components) if (c is T t && !c.destroyed) list.Add(t);
            return list.ToArray();
        }

        // Calls the named method on every script of this object (Unity logs an error when none has it).
        public void SendMessage(string methodName)
        {
            // Here an inactive object gets the message too, while Unity sends no message to an
            // object that is inactive.
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                MethodInfo m = MonoBehaviour.FindMessage(mb.GetType(), methodName);
                if (m == null) continue;
                received = true;
                EngineLoop.Invoke(mb, m);
            }
            if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        // Active objects only, by name or by path "a/b" from a root, as Unity's GameObject.Find.
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject go in EngineLoop.objects.ToArray())
            {
                if (go.destroyed || !go.activeInHierarchy || go.name != parts[parts.Length - 1]) continue;
                Transform t = go.transform;
                bool match = true;
                for (int i = parts.Length - 2; i >= 0 && match; i--)
                {
                    t = t.parent;
                    match = t != null && t.name == parts[i];
                }
                if (match && (!name.StartsWith("/") || t.parent == null)) return go;
            }
            return null;
        }
        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindWithTag(string tag)
        {
            foreach (GameObject go in EngineLoop.objects)
                if (!go.destroyed && go.activeInHierarchy && go.tag == tag) return go;
            return null;
        }
    }
}
