// Stand-in for FairyGUI's Controller and Transition: the UI library is not on these machines.
// A controller keeps its pages and selection and fires onChanged when selectedIndex/selectedPage change.
// A transition animates nothing; it only takes time: Play starts it and it completes on a later frame
// (driven by UnityEngine.EngineLoop.OnFrame, never inside Play), then runs its callback. One whose last
// keyframe fades its owner out (view: "fadeout") shows the owner when played and leaves it at alpha 0.
// While one plays, EngineLoop.BusySources reports busy, so RunUntilIdle waits for it.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace FairyGUI
{
    public class Controller
    {
        public string name;
        public GComponent parent;
        internal readonly List<string> pages = new List<string>();
        int _selectedIndex;
        public readonly EventListener onChanged;

        public Controller() { onChanged = new EventListener(this, "onChanged"); }

        public int pageCount { get { return pages.Count; } }

        public int selectedIndex
        {
            get { return _selectedIndex; }
            set { if (Select(value)) onChanged.Call(); }
        }

        // Changes the page without firing onChanged.
        public void SetSelectedIndex(int value) { Select(value); }

        public string selectedPage { get { return _selectedIndex >= 0 && _selectedIndex < pages.Count ? pages[_selectedIndex] : null; } }

        bool Select(int value)
        {
            if (value == _selectedIndex) return false;
            if (value < -1 || value >= pages.Count)
                throw new ArgumentOutOfRangeException(nameof(value), "Invalid selected index " + value + " for controller '" + name
                    + "' (" + pages.Count + " pages) in " + parent?.Describe());
            _selectedIndex = value;
            return true;
        }
    }

    public delegate void PlayCompleteCallback();

    public class Transition
    {
        const float FrameTime = 1f / 30; // the engine's fixed frame step, unscaled (FairyGUI ignores Time.timeScale)
        static readonly List<Transition> active = new List<Transition>();
        static readonly Action tick = Tick;
        static readonly Func<bool> busy = () => active.Exists(t => t._times > 0);

        public string name;
        public GComponent owner;
        public float duration = 0.3f;  // seconds of one play (view file: "transition <name> [seconds]")
        public float timeScale = 1;
        public bool fadeout;  // ends with the owner at alpha 0 (view file: "transition <name> <seconds> fadeout")
        float _elapsed, _total;
        bool _fresh;  // started this frame: starts counting on the next one
        int _times;
        PlayCompleteCallback _onComplete;


        public void Play() { Play(1, 0, null); }
        public void Play(PlayCompleteCallback onComplete) { Play(1, 0, onComplete); }
        public void PlayReverse(PlayCompleteCallback onComplete) { Play(1, 0, onComplete); }

        // times <= 0 loops until stopped (and does not keep the loop busy).
        public void Play(int times, float delay, PlayCompleteCallback onComplete)
        {
            Stop(true, true);
            _times = times;
            _elapsed = 0;
            _fresh = true;
            _total = delay + duration * Math.Max(times, 1);
            _onComplete = onComplete;
            if (fadeout && owner != null) owner.alpha = 1;
            active.Add(this);
            EngineLoop.OnFrame -= tick;
            EngineLoop.OnFrame += tick;
            if (!EngineLoop.BusySources.Contains(busy)) EngineLoop.BusySources.Add(busy);
        }

        public void Stop() { Stop(true, false); }

        public void Stop(bool setToComplete, bool processCallback)
        {
            if (!active.Remove(this)) return;
            if (fadeout && setToComplete && owner != null) owner.alpha = 0;
            PlayCompleteCallback cb = _onComplete;
            _onComplete = null;
            if (processCallback) cb?.Invoke();
        }

        // Dropped without its callback (the owner was disposed).
        internal void Kill() { active.Remove(this); _onComplete = null; }

        static void Tick()
        {
            foreach (Transition t in active.ToArray())
            {
                if (!active.Contains(t)) continue;
                if (t.owner != null && t.owner.displayObject.gameObject == null) { t.Kill(); continue; } // owner destroyed
                if (t._fresh) { t._fresh = false; continue; }
                t._elapsed += FrameTime * t.timeScale;
                if (t._times > 0 && t._elapsed >= t._total) t.Stop(true, true);
            }
        }
    }
}
