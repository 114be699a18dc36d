// Stand-in for DOTween (DG.Tweening; the library is not on these machines): the tweens the game starts
// (Transform.DOLocalMoveY, Transform.DOShakePosition, DOTween.To for FairyGUI's TweenMoveX) with SetEase and
// OnComplete. Tweens run on simulated time: each engine frame (EngineLoop.OnFrame) advances them by
// Time.deltaTime; a running tween counts as busy (EngineLoop.BusySources); OnComplete runs when it ends.
// A tween whose target object was destroyed is killed without completing.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T value);

    public enum Ease { Linear, OutQuad, Flash }

    public abstract class Tween
    {
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal UnityEngine.Object target;
        internal bool active = true;

        internal void Step(float dt)
        {
            if (target is object && !target) { active = false; return; }
            elapsed = Math.Min(duration, elapsed + dt);
            float t = duration <= 0f ? 1f : elapsed / duration;
            Apply(Eval(t));
            if (elapsed >= duration) { active = false; onComplete?.Invoke(); }
        }

        // Linear and Flash (without flashes) run evenly; the default ease, OutQuad, slows down to the end.
        float Eval(float t) { return ease == Ease.Linear || ease == Ease.Flash ? t : 1f - (1f - t) * (1f - t); }

        // t is the eased progress, 0..1.
        internal abstract void Apply(float t);
    }

    public class Tweener : Tween
    {
        readonly Action<float> apply;
        internal Tweener(float duration, UnityEngine.Object target, Action<float> apply)
        {
            this.duration = duration; this.target = target; this.apply = apply;
            DOTween.Add(this);
        }
        internal override void Apply(float t) { apply(t); }
    }

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();
        static bool hooked;

        internal static void Add(Tween t)
        {
            if (!hooked)
            {
                hooked = true;
                EngineLoop.OnFrame += Update;
                EngineLoop.BusySources.Add(() => running.Exists(x => x.active));
            }
            running.Add(t);
        }

        static void Update()
        {
            foreach (Tween t in running.ToArray())
                if (t.active) t.Step(Time.deltaTime);
            running.RemoveAll(t => !t.active);
        }

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float from = getter();
            return new Tweener(duration, null, p => setter(from + (endValue - from) * p));
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            float from = target.localPosition.y;
            return new Tweener(duration, target, p =>
            {
                Vector3 v = target.localPosition;
                v.y = from + (endValue - from) * p;
                target.localPosition = v;
            });
        }

        // Shakes around the start position with decreasing strength, `vibrato` shakes a second, and ends there.
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            Vector3 start = target.localPosition;
            var rnd = new System.Random(vibrato);
            Tweener tw = null;
            tw = new Tweener(duration, target, p =>
            {
                if (p >= 1f) { target.localPosition = start; return; }
                float k = fadeOut ? 1f - p : 1f;
                float phase = (float)Math.Sin(tw.elapsed * vibrato * 2 * Math.PI);
                target.localPosition = start + new Vector3(strength.x * k * phase * (float)(rnd.NextDouble() * 2 - 1),
                    strength.y * k * phase, strength.z * k * phase);
            });
            tw.ease = Ease.Linear;
            return tw;
        }
    }
}
