// Stand-in for the HOTween tween library (Holoville.HOTween). Not the real library: a small
// replacement written from the game's calls. The common base and the property tweener.
using System;
using System.Collections.Generic;
using System.Reflection;
using Holoville.HOTween.Core;
using UnityEngine;

namespace Holoville.HOTween {
    // Times are local to the tween; a sequence drives its children with times relative to their insert point.
    public abstract class Tween {
        internal const float Eps = 1e-5f;
        internal float length, position;
        internal bool complete, killed, autoKill = true;
        internal int version;   // bumped by Kill/Complete/Restart so a run interrupted by a callback stops
        internal Sequence parent;
        internal TweenDelegate.TweenCallback onComplete;

        internal bool Live { get { return !complete && !killed; } }

        public void Kill() { killed = true; version++; }

        // Goes to the end, running in time order whatever was not run yet.
        public void Complete() {
            if (!Live) return;
            version++;
            AdvanceTo(length);
        }

        internal virtual void Step(float dt) { AdvanceTo(position + dt); }

        internal void AdvanceTo(float t) {
            int v = version;
            Run(t);
            if (v != version || !Live || position < length - Eps) return;
            complete = true;
            if (parent == null && autoKill) killed = true;
            if (onComplete != null) onComplete();
        }

        internal abstract void Run(float t);             // move forward to local time t
        internal abstract float NextEvent(float after);  // first start/end/callback time after 'after'
        internal abstract void Rewind();                 // back to the captured start values
        internal abstract void Collect(object target, float offset, List<KeyValuePair<float, Tweener>> found);
    }

    public class Tweener : Tween {
        class Prop {
            public Type type;
            public Func<object> get;
            public Action<object> set;
            public object given, start, end;
        }

        readonly object target;
        readonly float delay, duration;
        readonly EaseType ease;
        readonly bool from;
        readonly List<Prop> props = new List<Prop>();
        bool started;

        internal Tweener(object target, float duration, TweenParms parms, bool from) {
            this.target = target;
            this.duration = Math.Max(0, duration);
            this.from = from;
            delay = Math.Max(0, parms.delay);
            ease = parms.ease;
            onComplete = parms.onComplete;
            length = delay + this.duration;
            foreach (var p in parms.props) props.Add(Bind(target, p.Key, p.Value));
        }

        // Finds a property or field of any visibility on the target's type or its bases.
        static Prop Bind(object target, string name, object value) {
            if (target == null) throw new ArgumentNullException(nameof(target), "HOTween: no target for '" + name + "'");
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            var p = new Prop();
            for (var type = target.GetType(); type != null && p.get == null; type = type.BaseType) {
                var pi = type.GetProperty(name, flags);
                var fi = pi == null ? type.GetField(name, flags) : null;
                if (pi != null) { p.type = pi.PropertyType; p.get = () => pi.GetValue(target); p.set = v => pi.SetValue(target, v); }
                else if (fi != null) { p.type = fi.FieldType; p.get = () => fi.GetValue(target); p.set = v => fi.SetValue(target, v); }
            }
            if (p.get == null) throw new ArgumentException("HOTween: " + target.GetType().Name + " has no property or field '" + name + "'");
            p.given = value != null && value.GetType() != p.type && value is IConvertible ? Convert.ChangeType(value, p.type) : value;
            return p;
        }

        bool Dead { get { return target is UnityEngine.Object o && o == null; } }

        internal override void Run(float t) {
            position = Math.Min(t, length);
            if (t < delay - Eps) return;
            if (Dead) { killed = true; return; }   // destroyed target: dropped silently
            if (!started) {
                started = true;
                foreach (var p in props) {
                    object now = p.get();
                    p.start = from ? p.given : now;
                    p.end = from ? now : p.given;
                }
            }
            bool done = t >= length - Eps;
            float k = done ? 1 : Curve(ease, Math.Clamp((t - delay) / duration, 0, 1));
            foreach (var p in props) p.set(done ? p.end : Lerp(p.start, p.end, k));
        }

        internal override float NextEvent(float after) {
            if (!Live) return float.PositiveInfinity;
            if (delay > after + Eps) return delay;
            return length > after + Eps ? length : float.PositiveInfinity;
        }

        internal override void Rewind() {
            position = 0;
            complete = false;
            if (started && !killed && !Dead)
                foreach (var p in props) p.set(p.start);
        }

        internal override void Collect(object target, float offset, List<KeyValuePair<float, Tweener>> found) {
            if (Live && ReferenceEquals(target, this.target)) found.Add(new KeyValuePair<float, Tweener>(offset + length, this));
        }

        static object Lerp(object a, object b, float t) {
            switch (a) {
                case float f: return f + ((float)b - f) * t;
                case int i: return (int)Math.Round(i + ((int)b - i) * (double)t);
                case Vector3 v: return Vector3.LerpUnclamped(v, (Vector3)b, t);
                case Vector2 v: { var w = (Vector2)b; return new Vector2(v.x + (w.x - v.x) * t, v.y + (w.y - v.y) * t); }
                case Color c: return Color.LerpUnclamped(c, (Color)b, t);
                case Quaternion q: return Quaternion.SlerpUnclamped(q, (Quaternion)b, t);
                // Types without a case here, such as the strings and Rects that real HOTween
                // animates, hold their start value while the eased fraction is below 1, then jump
                // to the end value.
                default: return t < 1 ? a : b;
            }
        }

        // Standard curves, t in 0..1; Back overshoots by 1.70158.
        static float Curve(EaseType e, float t) {
            const float c1 = 1.70158f, c3 = c1 + 1;
            float u = 1 - t;
            switch (e) {
                case EaseType.Linear: return t;
                case EaseType.EaseInCubic: return t * t * t;
                case EaseType.EaseOutCubic: return 1 - u * u * u;
                case EaseType.EaseOutQuint: return 1 - u * u * u * u * u;
                case EaseType.EaseInOutSine: return (1 - MathF.Cos(MathF.PI * t)) / 2;
                case EaseType.EaseInBack: return t * t * (c3 * t - c1);
                case EaseType.EaseOutBack: return 1 + u * u * (c1 - c3 * u);
                default: return 1 - u * u;   // EaseOutQuad
            }
        }
    }
}
