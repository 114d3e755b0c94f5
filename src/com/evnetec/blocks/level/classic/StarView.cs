/*
 * Result-screen star animation built as one HOTween sequence. Show resets every star to the lost
 * color at zero scale and pops them in one after another. It then pulses and recolors the earned
 * ones with a sound each, and adds a final sound and bounce when all are earned. Hide completes
 * any running Show sequence before shrinking the stars away. Disabling the object kills the Show
 * sequence.
 */
using com.evnetec.minigames.core;
using com.evnetec.minigames.util;
using Holoville.HOTween;
using UnityEngine;

namespace com.evnetec.blocks.level.classic {
    public class StarView : MonoBehaviour {
        public UISprite[] Stars;
        public Vector3 PulseScale = new Vector3(1.2f, 1.2f, 1.2f);

        public AudioClip StarSound;
        public AudioClip FinalSound;

        private Sequence _sequence;

        /// <summary>
        /// Timeline for 3 of 3 stars: the stars pop in at 0.1, 0.15 and 0.2 s and are won at 0.75,
        /// 1.15 and 1.55 s. The final sound plays at 1.95 s, and the bounces come at 2.05, 2.11 and
        /// 2.17 s.
        /// </summary>
        public void Show(int starsCount) {
            float delay = 0.1f;
            gameObject.SetActive(true);
            _sequence = new Sequence();

            // Every star is reset first, so a star left won from an earlier Show starts grey and
            // hidden again.
            foreach (UISprite star in Stars) {
                star.color = StarSystem.LostColor;
                star.transform.localScale = Vector3.zero;

                _sequence.Insert(delay,
                        HOTween.To(star.transform, 0.2f, new TweenParms()
                                .Prop("localScale", Vector3.one)
                                .Ease(EaseType.EaseOutBack)));
                delay += 0.05f;
            }
            // The half-second pause separates the pop-in from the first won star.
            delay += 0.5f;
            // The count is capped at the number of sprites, so a larger starsCount cannot index
            // past the array.
            for (int i = 0; i < Mathf.Min(starsCount, Stars.Length); i++) {
                UISprite star = Stars[i];
                _sequence.Insert(delay,
                        HOTween.To(star.transform, 0.1f, "localScale", PulseScale));

                _sequence.Insert(delay,
                       HOTween.To(star, 0.1f, "color", StarSystem.WonColor));
                _sequence.InsertCallback(delay, delegate {
                    Singleton<AudioPlayer>.Instance.PlaySound(StarSound);
                });
                // Each won star goes back to unit scale 0.1 s after its pulse starts, when the 0.1
                // s pulse ends.
                _sequence.Insert(delay + 0.1f,
                            HOTween.To(star.transform, 0.1f, "localScale", Vector3.one));
                delay += 0.4f;
            }

            // Runs only when every star is earned and a final clip is assigned. A starsCount above
            // Stars.Length does not enter this branch.
            if (starsCount == Stars.Length && FinalSound != null) {
                _sequence.InsertCallback(delay, delegate {
                    Singleton<AudioPlayer>.Instance.PlaySound(FinalSound);
                });
                delay += 0.1f;
                for (int i = 0; i < starsCount; i++) {
                    Transform star = Stars[i].transform;
                    _sequence.Insert(delay,
                            HOTween.To(star, 0.09f, "localScale", new Vector3(1.3f, 1.3f, 1.3f)));

                    _sequence.Insert(delay + 0.1f,
                            HOTween.To(star, 0.06f, "localScale", Vector3.one));
                    delay += 0.06f;
                }

            }
            _sequence.Play();
        }

        public void Hide() {
            // Forcing the Show sequence to its end first keeps its tweens from fighting the shrink
            // tweens over localScale and color.
            if (_sequence != null && !_sequence.isComplete) {
                _sequence.Complete();
            }
            Sequence hideSequence = new Sequence();
            float delay = 0;

            // Stars shrink to zero 0.1 s apart, each over 0.2 s with a back-in ease.
            foreach (UISprite star in Stars) {
                hideSequence.Insert(delay,
                        HOTween.To(star.transform, 0.2f, new TweenParms()
                                .Prop("localScale", Vector3.zero)
                                .Ease(EaseType.EaseInBack)));
                delay += 0.1f;
            }
            hideSequence.Play();
        }

        private void OnDisable() {
            gameObject.SetActive(false);
            if (_sequence != null) {
                _sequence.Kill();
            }
        }
    }
}
