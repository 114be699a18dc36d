// Stand-in for the Spine runtime (namespace Spine; the library and the skeleton art are not on these
// machines): skeleton data read from a placeholder text file, animations with durations and timed events,
// and the AnimationState that plays them on tracks in simulated time, firing Event at each event's time and
// Complete at each end of an animation (every cycle for a looping one), and moving on to queued animations.
//
// Placeholder skeleton file: Assets/Resources/spine/<name>.txt (read with Resources.Load<TextAsset>, see
// SkeletonData.Load; SkeletonAnimation in SkeletonAnimation.cs says which <name> a skeleton uses).
// One animation a line, '#' starts a comment line:
//     anim <animation name> <duration in seconds> [<event name>@<time in seconds> ...]
// e.g.
//     anim idle 1.0
//     anim attack1 1.0 attack1@0.5
//     anim attack2 1.2 attack2_1@0.4 attack2_2@0.6 attack2_3@0.8
//     anim dead 0.8 dead@0.8
// FindAnimation returns null for a name the file doesn't list (the battle code tests "attack3" and "buff").
// Playing an animation the file doesn't list, or any animation of a skeleton without a file, plays a
// 1 second animation with no events.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Spine
{
    public class EventData
    {
        public readonly string name;
        public EventData(string name) { this.name = name; }
    }

    public class Event
    {
        public EventData Data { get; private set; }
        public float Time { get; private set; }
        public Event(float time, EventData data) { Time = time; Data = data; }
        public override string ToString() { return Data.name; }
    }

    public class Animation
    {
        public readonly string name;
        public readonly float duration;
        internal readonly List<Event> events = new List<Event>();
        public string Name { get { return name; } }
        public float Duration { get { return duration; } }
        public Animation(string name, float duration) { this.name = name; this.duration = duration; }
    }

    public class SkeletonData
    {
        public const float DefaultDuration = 1f;
        static readonly Dictionary<string, SkeletonData> cache = new Dictionary<string, SkeletonData>();
        readonly Dictionary<string, Animation> animations = new Dictionary<string, Animation>();
        public readonly bool isPlaceholderFile;

        SkeletonData(bool fromFile) { isPlaceholderFile = fromFile; }

        public Animation FindAnimation(string animationName)
        {
            if (animations.TryGetValue(animationName, out Animation a)) return a;
            return isPlaceholderFile ? null : Animation(animationName);
        }

        // The animation to play for a name: the listed one, or a plain one of the default duration.
        internal Animation Animation(string animationName)
        {
            if (!animations.TryGetValue(animationName, out Animation a))
                animations[animationName] = a = new Animation(animationName, DefaultDuration);
            return a;
        }

        // Reads Resources "<path>" (format at the top of this file); null when there is no such file.
        public static SkeletonData Load(string path)
        {
            string key = EngineLoop.ProjectRoot + "|" + path;
            if (cache.TryGetValue(key, out SkeletonData d)) return d;
            TextAsset file = Resources.Load<TextAsset>(path);
            if (file == null) return cache[key] = null;
            d = new SkeletonData(true);
            var animations = new List<Animation>();
            foreach (string raw in file.text.Split('\n'))
            {
                string[] p = raw.Trim().Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
                if (p.Length < 3 || p[0] != "anim") continue;
                var a = new Animation(p[1], float.Parse(p[2], CultureInfo.InvariantCulture));
                for (int i = 3; i < p.Length; i++)
                {
                    int at = p[i].LastIndexOf('@');
                    a.events.Add(new Event(float.Parse(p[i].Substring(at + 1), CultureInfo.InvariantCulture), new EventData(p[i].Substring(0, at))));
                }
                a.events.Sort((x, y) => x.Time.CompareTo(y.Time));
                d.animations[a.name] = a;
            }
            return cache[key] = d;
        }

        public static SkeletonData Empty() { return new SkeletonData(false); }
    }

    public class Skeleton
    {
        public readonly SkeletonData data;
        public Skeleton(SkeletonData data) { this.data = data; }
    }

    public class TrackEntry
    {
        internal readonly Animation animationValue;
        internal readonly bool loop;
        internal float time, delay;
        internal bool fresh = true;
        internal TrackEntry next;
        public Animation Animation { get { return animationValue; } }
        public Animation animation { get { return animationValue; } }
        internal TrackEntry(Animation a, bool loop) { animationValue = a; this.loop = loop; }
    }

    public class AnimationState
    {
        public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);
        public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);

        public event EventDelegate Event;
        public event CompleteDelegate Complete;
        public float TimeScale = 1f;

        readonly SkeletonData data;
        readonly List<TrackEntry> tracks = new List<TrackEntry>();

        public AnimationState(SkeletonData data) { this.data = data; }

        public TrackEntry GetCurrent(int trackIndex) { return trackIndex < tracks.Count ? tracks[trackIndex] : null; }

        // Replaces what the track plays, dropping what was queued on it.
        public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop)
        {
            var e = new TrackEntry(data.Animation(animationName), loop);
            while (tracks.Count <= trackIndex) tracks.Add(null);
            tracks[trackIndex] = e;
            return e;
        }

        // Queues an animation: it starts `delay` seconds after the previous one started, or, for delay <= 0,
        // when the previous one's duration has passed plus delay.
        public TrackEntry AddAnimation(int trackIndex, string animationName, bool loop, float delay)
        {
            TrackEntry last = GetCurrent(trackIndex);
            if (last == null)
            {
                var first = SetAnimation(trackIndex, animationName, loop);
                first.time = -Math.Max(delay, 0f);
                return first;
            }
            while (last.next != null) last = last.next;
            var e = new TrackEntry(data.Animation(animationName), loop);
            e.delay = delay <= 0f ? delay + last.animationValue.duration : delay;
            last.next = e;
            return e;
        }

        public void Update(float delta)
        {
            delta *= TimeScale;
            for (int i = 0; i < tracks.Count; i++)
                if (tracks[i] != null) Advance(i, tracks[i], delta);
        }

        void Advance(int track, TrackEntry e, float delta)
        {
            float from = e.fresh ? -1e-4f : e.time;
            e.time += delta;
            float to = e.time;
            if (to < 0f) return;
            e.fresh = false;
            float d = e.animationValue.duration;
            // What happens in (from, to]: events, then the end of each cycle.
            var due = new List<KeyValuePair<float, Event>>();
            int firstCycle = e.loop && d > 0f ? (int)Math.Floor(from / d) : 0;
            int lastCycle = e.loop && d > 0f ? (int)Math.Floor(to / d) : 0;
            for (int k = Math.Max(firstCycle, 0); k <= lastCycle; k++)
            {
                foreach (Event ev in e.animationValue.events)
                {
                    float t = ev.Time + k * d;
                    if (t > from && t <= to) due.Add(new KeyValuePair<float, Event>(t, ev));
                }
                float end = (k + 1) * d;
                if (end > from && end <= to) due.Add(new KeyValuePair<float, Event>(end, null));
            }
            int loops = e.loop && d > 0f ? Math.Max(0, (int)Math.Floor(from / d)) : 0;
            foreach (var item in due)
            {
                if (item.Value != null) Event?.Invoke(this, track, item.Value);
                else Complete?.Invoke(this, track, ++loops);
                if (GetCurrent(track) != e) return;
            }
            if (e.next != null && e.time >= e.next.delay)
            {
                tracks[track] = e.next;
                Advance(track, e.next, e.time - e.next.delay);
            }
        }

        // The names of the animations playing, as Spine prints a state.
        public override string ToString()
        {
            var names = new List<string>();
            foreach (TrackEntry e in tracks) if (e != null) names.Add(e.animationValue.name);
            return names.Count == 0 ? "<none>" : string.Join(", ", names);
        }
    }
}
