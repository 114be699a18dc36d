// Stand-in for UnityEngine.Object (the engine is not on these machines): the base of every engine object,
// with Unity's "destroyed object equals null" rule, Destroy at the end of the frame, Instantiate (clone) and
// DontDestroyOnLoad.
using System;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objName;

        public virtual string name { get { return objName; } set { objName = value; } }

        static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
        public static bool operator ==(Object a, Object b)
        {
            if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return Alive(o); }
        public override bool Equals(object other) { return other is Object o ? this == o : other == null && !Alive(this); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name + " (" + GetType().Name + ")"; }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj)) return;
            EngineLoop.QueueDestroy(obj, Time.time + t);
        }
        public static void DestroyImmediate(Object obj) { if (Alive(obj)) EngineLoop.DestroyNow(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.transform.root.gameObject.scene = SceneManager.DontDestroyScene;
        }

        public static Object Instantiate(Object original) { return Clone(original, null); }
        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null); }

        static Object Clone(Object original, Transform parent)
        {
            if (!Alive(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject srcGo = original as GameObject ?? (original as Component)?.gameObject;
            if (srcGo == null)
            {
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = CloneTree(srcGo, map);
            clone.name = srcGo.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Value is Component comp && !(comp is Transform)) Remap(comp, map);
            if (parent != null) clone.transform.SetParent(parent, false);
            clone.Activate();
            return original is GameObject ? clone : map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name);
            go.tag = src.tag;
            go.layer = src.layer;
            go.activeSelfValue = src.activeSelf;
            map[src] = go;
            Transform st = src.transform, t = go.transform;
            t.localPosition = st.localPosition; t.localRotation = st.localRotation; t.localScale = st.localScale;
            map[st] = t;
            foreach (Component c in src.components)
            {
                if (c is Transform) continue;
                // MemberwiseClone copies every field, private and non-serialized ones too. Unity's
                // Instantiate copies only serialized fields and leaves the rest at their initial
                // values.
                var copy = (Component)c.MemberwiseClone();
                copy.ResetForClone(go);
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in st.children)
                CloneTree(child.gameObject, map).transform.SetParent(t, false);
            return go;
        }

        // References inside the cloned tree point at the clone's objects, as Unity's Instantiate does.
        static void Remap(Component comp, Dictionary<Object, Object> map)
        {
            for (Type type = comp.GetType(); type != null && type != typeof(Component); type = type.BaseType)
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    // Only fields typed as a single Object are remapped. Unity's Instantiate also
                    // remaps references held in serialized arrays and lists; here those keep
                    // pointing at the originals.
                    if (f.GetValue(comp) is Object v && map.TryGetValue(v, out Object nv)) f.SetValue(comp, nv);
                }
        }
    }
}
