// Stand-in for the HOTween tween library (Holoville.HOTween). Not the real library: a small
// replacement written from the game's calls. Entry points and the per-frame updater.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Holoville.HOTween {
    public static class HOTween {
        static readonly List<Tween> running = new List<Tween>();   // top-level tweens being played
        static Updater updater;

        // A hidden persistent object advances every running tween on scaled time.
        class Updater : MonoBehaviour {
            void Update() { Tick(Time.deltaTime); }
        }

        public static void Init(bool permanentInstance) { EnsureUpdater(); }

        public static Tweener To(object target, float duration, string property, object endValue) {
            return To(target, duration, new TweenParms().Prop(property, endValue));
        }

        public static Tweener To(object target, float duration, TweenParms parms) {
            var t = new Tweener(target, duration, parms, false);
            Register(t);
            return t;
        }

        public static Tweener From(object target, float duration, string property, object fromValue) {
            var t = new Tweener(target, duration, new TweenParms().Prop(property, fromValue), true);
            Register(t);
            return t;
        }

        public static void Kill() {
            foreach (var t in running.ToArray()) t.Kill();
            running.Clear();
        }

        // Completes every top-level tween and sequence except endless loops.
        public static void Complete() {
            foreach (var t in running.ToArray())
                if (!(t is Sequence s && s.loops < 0)) t.Complete();
        }

        // Jumps every running tweener of target (alone or inside a playing sequence) to its end, in time order.
        public static void Complete(object target) {
            foreach (var p in Find(target).OrderBy(p => p.Key)) p.Value.Complete();
        }

        public static bool IsTweening(object target) { return Find(target).Count > 0; }

        static List<KeyValuePair<float, Tweener>> Find(object target) {
            var found = new List<KeyValuePair<float, Tweener>>();
            foreach (var t in running)
                if (t.Live) t.Collect(target, -t.position, found);
            return found;
        }

        internal static void Register(Tween t) {
            EnsureUpdater();
            if (!running.Contains(t)) running.Add(t);
        }

        internal static void Unregister(Tween t) { running.Remove(t); }

        static void EnsureUpdater() {
            if (updater != null) return;   // a destroyed updater (engine reset) compares equal to null
            var go = new GameObject("HOTween");
            Object.DontDestroyOnLoad(go);
            updater = go.AddComponent<Updater>();
        }

        static void Tick(float dt) {
            if (dt <= 0) return;   // Time.timeScale = 0 freezes every tween
            foreach (var t in running.ToArray())   // callbacks may add or kill tweens meanwhile
                if (t.Live) t.Step(dt);
            running.RemoveAll(t => !t.Live);
        }
    }
}
