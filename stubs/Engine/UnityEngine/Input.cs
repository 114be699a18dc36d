// Stand-in for UnityEngine.Input (the engine is not on these machines): key state per frame, fed by
// EngineLoop.PressKey (a key goes down on the next frame and up on the one after). Axes follow the arrow keys;
// joystick axes ("Axis 1".."Axis N") stay at rest: there is no joystick.
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Input
    {
        static readonly Queue<KeyCode> pending = new Queue<KeyCode>();
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();

        static readonly Dictionary<KeyCode, int> holding = new Dictionary<KeyCode, int>();

        internal static void Press(KeyCode key) { pending.Enqueue(key); }
        // The key goes down on the next frame and stays held for that many frames.
        internal static void Hold(KeyCode key, int frames) { pending.Enqueue(key); holding[key] = frames; }
        internal static bool Pending { get { return pending.Count > 0 || held.Count > 0 || up.Count > 0; } }

        internal static void Reset() { pending.Clear(); held.Clear(); down.Clear(); up.Clear(); holding.Clear(); }

        // Frame start: keys down last frame go up; the next queued press goes down (one press a frame).
        internal static void BeginFrame()
        {
            down.Clear();
            up.Clear();
            foreach (KeyCode k in held)
            {
                if (holding.TryGetValue(k, out int n) && n > 1) { holding[k] = n - 1; continue; }
                holding.Remove(k);
                up.Add(k);
            }
            held.ExceptWith(up);
            if (pending.Count > 0 && !up.Contains(pending.Peek()))
            {
                KeyCode k = pending.Dequeue();
                held.Add(k);
                down.Add(k);
            }
        }

        public static bool GetKey(KeyCode key) { return held.Contains(key); }
        public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }
        public static bool GetKeyUp(KeyCode key) { return up.Contains(key); }
        public static bool anyKeyDown { get { return down.Count > 0; } }

        public static float GetAxisRaw(string axisName)
        {
            switch (axisName)
            {
                case "Horizontal": return (GetKey(KeyCode.RightArrow) ? 1 : 0) - (GetKey(KeyCode.LeftArrow) ? 1 : 0);
                case "Vertical": return (GetKey(KeyCode.UpArrow) ? 1 : 0) - (GetKey(KeyCode.DownArrow) ? 1 : 0);
                default: return 0;
            }
        }
        public static float GetAxis(string axisName) { return GetAxisRaw(axisName); }

        internal static KeyCode FirstDown()
        {
            foreach (KeyCode k in down) return k;
            return KeyCode.None;
        }
    }

    /// <summary>Stand-in for UnityEngine.Event: the key event of this frame, if a key went down.</summary>
    public class Event
    {
        public bool isKey;
        public KeyCode keyCode;

        public static Event current
        {
            get { KeyCode k = Input.FirstDown(); return new Event { isKey = k != KeyCode.None, keyCode = k }; }
        }
    }
}
