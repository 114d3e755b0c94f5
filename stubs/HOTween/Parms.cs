// Stand-in for the HOTween tween library (Holoville.HOTween). Not the real library: a small
// replacement written from the game's calls. Parameter builders, ease types and the callback type.
using System.Collections.Generic;
using Holoville.HOTween.Core;

namespace Holoville.HOTween.Core {
    public static class TweenDelegate {
        public delegate void TweenCallback();
    }
}

namespace Holoville.HOTween {
    /// <summary>
    /// Only eight ease types exist here; real HOTween also has expo, circ, elastic, bounce and the
    /// remaining in, out and in-out variants.
    /// </summary>
    public enum EaseType { Linear, EaseOutQuad, EaseInCubic, EaseOutCubic, EaseOutQuint, EaseInOutSine, EaseInBack, EaseOutBack }

    public class TweenParms {
        internal readonly List<KeyValuePair<string, object>> props = new List<KeyValuePair<string, object>>();
        internal EaseType ease = EaseType.EaseOutQuad;
        internal float delay;
        internal TweenDelegate.TweenCallback onComplete;

        public TweenParms Prop(string name, object endValue) { props.Add(new KeyValuePair<string, object>(name, endValue)); return this; }
        public TweenParms Ease(EaseType easeType) { ease = easeType; return this; }
        public TweenParms Delay(float seconds) { delay = seconds; return this; }
        public TweenParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }
    }

    public class SequenceParms {
        internal string id;
        internal int loops = 1;
        internal bool autoKill = true;
        internal TweenDelegate.TweenCallback onComplete;

        public SequenceParms Id(string name) { id = name; return this; }
        public SequenceParms Loops(int count) { loops = count; return this; }  // -1: repeat until killed
        public SequenceParms AutoKill(bool value) { autoKill = value; return this; }
        public SequenceParms OnComplete(TweenDelegate.TweenCallback callback) { onComplete = callback; return this; }
    }
}
