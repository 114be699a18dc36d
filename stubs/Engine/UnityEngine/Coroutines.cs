// Stand-in for Unity's coroutines (the engine is not on these machines): Coroutine handles stepped by EngineLoop,
// and what a coroutine can yield: null (next frame), WaitForSeconds (scaled time),
// WaitForFixedUpdate, WaitForEndOfFrame, a nested IEnumerator, another Coroutine, an AsyncOperation, a WWW.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }

    // Yielded as a nested enumerator: waits while keepWaiting is true, checked once a frame.
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current { get { return null; } }
        public bool MoveNext() { return keepWaiting; }
        public void Reset() { }
    }

    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Phase { Update, Fixed, EndOfFrame }

        readonly MonoBehaviour owner;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal bool finished;
        object waitingOn;
        int waitFrame;
        float resumeAt;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
            EngineLoop.coroutines.Add(this);
        }

        // Runs the routine until it yields something to wait for, or ends.
        internal void Step()
        {
            while (!finished)
            {
                IEnumerator top = stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { EngineLoop.Report(e); Finish(); return; }
                if (finished) return;
                if (!more)
                {
                    stack.Pop();
                    if (stack.Count == 0) { Finish(); return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { stack.Push(nested); continue; }
                waitingOn = y;
                waitFrame = Time.frameCount;
                if (y is WaitForSeconds w) resumeAt = Time.time + w.seconds;
                return;
            }
        }

        void Finish()
        {
            finished = true;
            owner.coroutines.Remove(this);
        }

        internal bool Ready(Phase phase)
        {
            if (finished) return false;
            switch (waitingOn)
            {
                case WaitForFixedUpdate _: return phase == Phase.Fixed && Time.frameCount > waitFrame;
                case WaitForEndOfFrame _: return phase == Phase.EndOfFrame;
                default:
                    if (phase != Phase.Update) return false;
                    switch (waitingOn)
                    {
                        case WaitForSeconds _: return Time.time >= resumeAt;
                        case Coroutine other: return other.finished;
                        case AsyncOperation op: return op.isDone;
                        default: return Time.frameCount > waitFrame;
                    }
            }
        }

        // Busy = waiting on something that ends soon by itself (counts for EngineLoop.RunUntilIdle).
        internal bool Busy
        {
            get
            {
                if (finished) return false;
                switch (waitingOn)
                {
                    case WaitForSeconds _: return Time.timeScale > 0 && resumeAt - Time.time <= 5f;
                    case WaitForFixedUpdate _: return Time.timeScale > 0;
                    case WaitForEndOfFrame _: return true;
                    case Coroutine other: return other.Busy;
                    case AsyncOperation op: return !op.isDone && (op.allowSceneActivation || op.progress < 0.9f);
                    default: return stack.Peek() is CustomYieldInstruction;
                }
            }
        }
    }
}
