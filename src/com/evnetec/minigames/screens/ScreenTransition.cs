/*
 * Moves the full-screen Foreground sprite vertically to cover and uncover screens. ShowForeground
 * slides it down to the origin and then calls back; HideForeground slides it up, fades it out and
 * deactivates it. Only one transition runs at a time, and a call made while _sequence is still
 * playing is dropped together with its callback. The with-header stop at y 632 sits 88 units lower
 * than the without-header stop at 720.
 */
using System;
using Holoville.HOTween;
using UnityEngine;
using com.evnetec.minigames.core;

namespace com.evnetec.minigames.screens {
	public class ScreenTransition : MonoBehaviour {

		public static readonly Vector3 ForegroundWithHeaderPosition = new Vector3(0, 632.0f, 0);
		public static readonly Vector3 ForegroundWithoutHeaderPosition = new Vector3(0, 720.0f, 0);
		public UISprite Foreground;

		private Sequence _sequence;

		public void Start() {
			// With the anchors cleared, the tweens can move the sprite without the anchors pulling
			// it back into place.
			Foreground.leftAnchor.target = null;
			Foreground.rightAnchor.target = null;
			Foreground.topAnchor.target = null;
			Foreground.bottomAnchor.target = null;
		}

		public void HideForeground(float delay, bool hasHeader, Color color, Action onComplete) {
			if ( _sequence != null && !_sequence.isComplete ) {
				return;
			}
			Foreground.gameObject.SetActive(true);
			Foreground.color = color;
			Foreground.alpha = 1;
			Foreground.transform.localPosition = Vector3.zero;

			_sequence = new Sequence(new SequenceParms().Id("screen_transition")
			                         .OnComplete(delegate {
				Foreground.gameObject.SetActive(false);
				if ( onComplete != null ) {
					onComplete();
				}
			}));
			// The slide-out starts 0.1 s plus delay after the call; with delay 0.1 it runs from
			// 0.2 s to 0.5 s, and the 0.2 s fade follows it.
			float pos = 0.1f + delay;
			pos = _sequence.Insert(pos, HOTween.To(Foreground.transform, 0.3f, "localPosition", hasHeader ? ForegroundWithHeaderPosition : ForegroundWithoutHeaderPosition));
			_sequence.Insert(pos, HOTween.To(Foreground, 0.2f, "alpha", 0f));

			_sequence.Play();
		}

		public void HideForeground(float delay, bool hasHeader, bool defaultHeader) {
			HideForeground(delay, hasHeader, defaultHeader ? Options.DefaultHeaderColor : Options.HeaderColor, null);
		}

		public void HideForeground(bool hasHeader, bool defaultHeader) {
			HideForeground(0, hasHeader, defaultHeader);
		}

		public void ShowForeground(bool hasHeader, bool defaultHeader, Action onComplete) {
			if ( _sequence != null && !_sequence.isComplete ) {
				return;
			}
			Foreground.gameObject.SetActive(true);
			Foreground.color = defaultHeader ? Options.DefaultHeaderColor : Options.HeaderColor;
			_sequence = new Sequence(new SequenceParms()
			                         .OnComplete(delegate {
				onComplete();
			}));
			float pos = 0;
			// With a header, the sprite first fades in at the header position over 0.1 s and then
			// slides down. Without one, it starts fully opaque at the top and only slides, over
			// 0.4 s.
			if ( hasHeader ) {
				Foreground.alpha = 0;
				Foreground.transform.localPosition = ForegroundWithHeaderPosition;
				pos = _sequence.Insert(pos, HOTween.To(Foreground, 0.1f, "alpha", 1f));
			} else {
				Foreground.alpha = 1;
				Foreground.transform.localPosition = ForegroundWithoutHeaderPosition;
			}

			_sequence.Insert(pos, HOTween.To(Foreground.transform, 0.4f, "localPosition", Vector3.zero));

			_sequence.Play();
		}

		public void Vanish() {
			Foreground.gameObject.SetActive(false);
		}
	}
}
