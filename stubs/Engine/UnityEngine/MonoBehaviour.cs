// Stand-in for UnityEngine.MonoBehaviour (the engine is not on these machines): a script component whose
// messages (Awake, OnEnable, Start, Update, FixedUpdate, LateUpdate, OnDisable, OnDestroy, ...) are found by
// reflection, as Unity does, and called by EngineLoop; it also owns coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started, enableCalled;
        internal List<Coroutine> coroutines = new List<Coroutine>();

        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        // A parameterless method of that name declared on the script's class or a base class, any access.
        internal static MethodInfo FindMessage(Type type, string name)
        {
            var key = (type, name);
            if (messages.TryGetValue(key, out MethodInfo found)) return found;
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                // Only parameterless methods match. A message that Unity calls with an argument,
                // such as OnCollisionEnter(Collision) or OnTriggerEnter(Collider), is never found
                // here.
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
                if (found != null) break;
            }
            messages[key] = found;
            return found;
        }

        internal void Message(string name)
        {
            MethodInfo m = FindMessage(GetType(), name);
            if (m != null) EngineLoop.Invoke(this, m);
        }

        internal override void ResetForClone(GameObject go)
        {
            base.ResetForClone(go);
            awoken = started = enableCalled = false;
            coroutines = new List<Coroutine>();
        }

        internal void OnBecameActive()
        {
            if (!awoken)
            {
                awoken = true;
                EngineLoop.behaviours.Add(this);
                Message("Awake");
                if (destroyed) return;
            }
            if (enabled && !enableCalled) { enableCalled = true; Message("OnEnable"); }
        }

        internal void OnBecameInactive()
        {
            StopAllCoroutines();
            if (enableCalled) { enableCalled = false; Message("OnDisable"); }
        }

        internal override void OnEnabledChanged()
        {
            if (gameObject == null || !gameObject.activeInHierarchy) return;
            if (enabled) OnBecameActive();
            else if (enableCalled) { enableCalled = false; Message("OnDisable"); }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            coroutines.Add(co);
            co.Step();
            return co;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine == null) return;
            routine.finished = true;
            coroutines.Remove(routine);
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines) co.finished = true;
            coroutines.Clear();
        }
    }
}
