using Holoville.HOTween;
using UnityEngine;

namespace com.evnetec.minigames.gui {
    /** Custom implementation of a bounce effect on the opening of the logo. */
    public class CreditsFlipflopLogo : MonoBehaviour {
        
        private void OnEnable() {
            // The logo starts at zero scale and pops open after a one-second delay, overshooting a
            // little before it settles.
            transform.localScale = Vector3.zero;
            HOTween.To(transform, 0.4f, new TweenParms().Prop("localScale", Vector3.one).Delay(1).Ease(EaseType.EaseOutBack));
        }
        
        public void Close() {
            HOTween.To(transform, 0.1f, new TweenParms().Prop("localScale", Vector3.zero));
        }
    }
}
