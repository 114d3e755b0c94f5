// Stand-in for the HOTween tween library (Holoville.HOTween). Not the real library: a small
// replacement written from the game's calls. A timeline of tweeners, nested sequences and callbacks.
using System;
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween {
    public class Sequence : Tween {
        class Entry {
            public float start;
            public Tween tween;
            public TweenDelegate.TweenCallback call;
            public bool fired;
        }

        readonly List<Entry> entries = new List<Entry>();   // kept in order of start time
        internal readonly int loops = 1;
        int loop;

        public Sequence() : this(null) { }

        public Sequence(SequenceParms parms) {
            if (parms == null) return;
            loops = parms.loops;
            autoKill = parms.autoKill;
            onComplete = parms.onComplete;
        }

        public bool isComplete { get { return complete; } }
        public bool autoKillOnComplete { get { return autoKill; } set { autoKill = value; } }

        // Each adder returns the sequence's duration after adding.
        public float Insert(float time, Tween tween) {
            if (tween == null) return length;
            HOTween.Unregister(tween);   // a taken tween no longer plays on its own
            tween.parent = this;
            Add(new Entry { start = time, tween = tween }, time + tween.length);
            return length;
        }

        public float Append(Tween tween) { return Insert(length, tween); }

        public float AppendInterval(float seconds) { length += seconds; return length; }

        public float InsertCallback(float time, TweenDelegate.TweenCallback callback) {
            Add(new Entry { start = time, call = callback }, time);
            return length;
        }

        public float AppendCallback(TweenDelegate.TweenCallback callback) { return InsertCallback(length, callback); }

        void Add(Entry e, float end) {
            int i = entries.Count;
            while (i > 0 && entries[i - 1].start > e.start) i--;
            entries.Insert(i, e);
            length = Math.Max(length, end);
        }

        public void Play() {
            if (parent == null && Live) HOTween.Register(this);
        }

        // Back to the start values (also after completing, unless auto-killed), then plays.
        public void Restart() {
            if (parent != null || killed) return;
            version++;
            loop = 0;
            Rewind();
            HOTween.Register(this);
        }

        internal override void Step(float dt) {
            float t = position + dt;
            while (loops != 1 && length > Eps && t >= length - Eps && (loops < 0 || loop < loops - 1)) {
                int v = version;
                Run(length);
                if (v != version || !Live) return;
                t -= length;
                loop++;
                Rewind();
            }
            AdvanceTo(t);
        }

        // Moves in steps from one event to the next so callbacks and nested ends fire in time order.
        internal override void Run(float t) {
            int v = version;
            t = Math.Min(t, length);
            while (true) {
                float next = Math.Max(position, Math.Min(t, NextEvent(position)));
                position = next;
                for (int i = 0; i < entries.Count; i++) {
                    var e = entries[i];
                    float local = next - e.start;
                    if (local < -Eps) break;
                    if (e.call != null) {
                        if (!e.fired) { e.fired = true; e.call(); }
                    } else if (e.tween.Live) {
                        e.tween.AdvanceTo(Math.Max(0, local));
                    }
                    if (v != version || !Live) return;
                }
                if (next >= t) return;
            }
        }

        internal override float NextEvent(float after) {
            float best = length > after + Eps ? length : float.PositiveInfinity;
            foreach (var e in entries) {
                float c = e.call != null ? (e.fired ? float.PositiveInfinity : e.start)
                    : e.tween.Live ? e.start + e.tween.NextEvent(after - e.start) : float.PositiveInfinity;
                if (c > after + Eps && c < best) best = c;
            }
            return best;
        }

        // Latest first, so where tweens share a member the earliest start value is the one left.
        internal override void Rewind() {
            for (int i = entries.Count - 1; i >= 0; i--) {
                entries[i].fired = false;
                if (entries[i].tween != null) entries[i].tween.Rewind();
            }
            position = 0;
            complete = false;
        }

        internal override void Collect(object target, float offset, List<KeyValuePair<float, Tweener>> found) {
            foreach (var e in entries)
                if (e.tween != null && e.tween.Live) e.tween.Collect(target, offset + e.start, found);
        }
    }
}
