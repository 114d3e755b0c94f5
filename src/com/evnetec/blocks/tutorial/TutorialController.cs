/*
 * Runs a tutorial overlay: Show fades the background to 0.72 alpha over one second, waits 0.3 s,
 * then starts an endless pulse on the highlight. Update watches for Escape every frame. Escape or
 * a call to CompleteTutorial sets _finished, kills both sequences and destroys the object. Escape
 * calls the cancel callback after DestroyObject, while CompleteTutorial calls the complete
 * callback before it. Once _finished is set, Show, the loop start and CompleteTutorial all return
 * at once.
 */
using com.evnetec.minigames.core;
using Holoville.HOTween;
using UnityEngine;
using System;

namespace com.evnetec.blocks.tutorial {
	public class TutorialController : MonoBehaviour {

		public Transform Highlight;
		public UISprite Block;
		public UISprite Background;
		private Action _complete;
		private Action _cancel;
		private Sequence _sequence;
		private UISprite _highlightSprite;
		private bool _finished;
		private Sequence _mainSequence;

		public void Show(Action onComplete, Action onCancel) {
			// After the tutorial has ended, a later Show sets up no new callbacks or tweens.
			if ( _finished ) {
				return;
			}
			_complete = onComplete;
			_cancel = onCancel;
			transform.localPosition = Vector3.zero;

			_highlightSprite = Highlight.GetComponent<UISprite>();
			_highlightSprite.alpha = 0;
			Block.color = Options.BlockBackColor;

			_mainSequence = new Sequence(new SequenceParms().Id("tutorial_main")
			                             .OnComplete(CreateLoopSequence));

			_mainSequence.Append(HOTween.To(Background, 1f, "alpha", 0.72f));
			_mainSequence.AppendInterval(0.3f);

			_mainSequence.Play();
		}

		/// <summary>
		/// Runs as the intro sequence's OnComplete, so the guard keeps a loop from starting after
		/// the tutorial has already ended.
		/// </summary>
		private void CreateLoopSequence() {
			if ( _finished ) {
				return;
			}
			_highlightSprite.alpha = 0.5f;
			// Loops(-1) repeats until Kill. Each pass fades the highlight from 0.5 to 0 alpha and
			// scales it to 1.5 over 0.5 s, then waits 1 s.
			_sequence = new Sequence(new SequenceParms().Loops(-1).Id("tutorial_loop"));
			_sequence.Insert(0, HOTween.To(_highlightSprite, 0.5f, new TweenParms().Prop("alpha", 0f).Ease(EaseType.EaseInOutSine)));
			_sequence.Insert(0, HOTween.To(Highlight, 0.5f, new TweenParms().Prop("localScale", new Vector3(1.5f, 1.5f, 1.5f)).Ease(EaseType.EaseInOutSine)));
			_sequence.AppendInterval(1);

			_sequence.Play();
		}

		private void Update() {
			if ( !Input.GetKeyUp(KeyCode.Escape) ) {
				return;
			}

			_finished = true;
			if ( _mainSequence != null ) {
				_mainSequence.Kill();
			}
			if ( _sequence != null ) {
				_sequence.Kill();
			}
			DestroyObject(gameObject);
			if ( _cancel != null ) {
				_cancel();
			}
		}

		public void CompleteTutorial() {
			if ( _finished ) {
				return;
			}

			_finished = true;
			if ( _mainSequence != null ) {
				_mainSequence.Kill();
			}
			if ( _sequence != null ) {
				_sequence.Kill();
			}
			if ( _complete != null ) {
				_complete();
			}
			DestroyObject(gameObject);
		}
	}
}
