/*
 * Mirrors the level's pause state: each frame Update compares Level.Paused with _paused and, on a
 * change, runs Pause or Resume. Pause fades the music down, slides a background in and fades in
 * the content, and freezes time only when that animation ends. Resume restores time first and then
 * plays the reverse animation. Both sequences are built once with AutoKill off and replayed with
 * Restart, and each first jumps a still-running opposite sequence to its end. NextLevel and Quit
 * leave the pause without going through Resume.
 */
using UnityEngine;
using com.evnetec.minigames.core;
using com.evnetec.minigames.level;
using com.evnetec.minigames.util;
using com.evnetec.minigames.gui;
using Holoville.HOTween;

namespace com.evnetec.minigames.screens {
	public class PauseScreen : MonoBehaviour {

		public AbstractLevel Level;
		public UILabel Title;
		public UIButton ResumeButton;
		public VariableButtonGroup ButtonGroup;
		public float MusicVolumeFactor = 0.5f;
		public UISprite Background;
		public UIWidget Content;
		public RandomTips RandomTips;

		private bool _paused;
		private Sequence _openSequence;
		private Sequence _closeSequence;

		private void Awake() {
			Content.gameObject.SetActive(false);
		}

		private void Update() {
			bool pausedFromLevel = Level.Paused;
			if ( pausedFromLevel == _paused ) {
				return;
			}
			Paused = pausedFromLevel;
		}

		/// <summary>
		/// Stores the new state before running the transition, so Update sees no difference on the
		/// next frame and does not trigger it again.
		/// </summary>
		private bool Paused {
			set {
				_paused = value;
				if ( _paused ) {
					Pause();
				} else {
					Resume();
				}
			}
		}

		private void Pause() {
			// Ends a close that is still running, so it cannot keep hiding the background while
			// the open animation shows it.
			if ( _closeSequence != null && !_closeSequence.isComplete ) {
				_closeSequence.Complete();
			}

			ResumeButton.gameObject.SetActive(false);
			ResumeButton.isEnabled = false;
			Title.text = GameController.LevelFullTitle;

			RandomTips.ShowRandomTip();

			// The extra button is shown only when the level has been beaten.
			ButtonGroup.Setup(Level.Beated);

			Content.alpha = 0;
			Content.gameObject.SetActive(true);
			Background.gameObject.SetActive(true);
			Background.alpha = 0;
			Background.transform.localPosition = ScreenTransition.ForegroundWithHeaderPosition;

			if ( _openSequence != null ) {
				_openSequence.Restart();
				return;
			}

			_openSequence = new Sequence(new SequenceParms().Id("pause_open")
			                             .AutoKill(false)
			                             .OnComplete(delegate {
				Title.text = GameController.LevelFullTitle;
				// Time is frozen only here, after the opening tweens finish; Resume sets timeScale
				// back to 1 before it plays its close sequence.
				Time.timeScale = 0;
				ResumeButton.isEnabled = true;
			}));

			float pos = 0;
			_openSequence.Insert(pos, HOTween.To(Background, 0.1f, "alpha", 1f));
			_openSequence.Insert(pos, Singleton<AudioPlayer>.Instance.FadeAndSaveMusicVolume(MusicVolumeFactor, 0.3f));
			// pos takes the sequence length after this 0.3 s slide, so the resume button appears
			// and the 0.1 s content fade starts only once the background is in place.
			pos = _openSequence.Insert(pos, HOTween.To(Background.transform, 0.3f, "localPosition", Vector3.zero));
			_openSequence.InsertCallback(pos, delegate {
				ResumeButton.gameObject.SetActive(true);
			});
			_openSequence.Insert(pos, HOTween.To(Content, 0.1f, "alpha", 1f));

			_openSequence.Play();
		}

		private void Resume() {

			if ( _openSequence != null && !_openSequence.isComplete ) {
				_openSequence.Complete();
			}

			Time.timeScale = 1;
			ResumeButton.gameObject.SetActive(false);
			ResumeButton.isEnabled = false;

			if ( _closeSequence != null ) {
				_closeSequence.Restart();
				return;
			}

			_closeSequence = new Sequence(new SequenceParms().Id("pause_close")
			                              .AutoKill(false)
			                              .OnComplete(delegate {
				Background.gameObject.SetActive(false);
				Content.gameObject.SetActive(false);
			}));

			float pos = 0;
			// pos becomes 0.1, so the slide up, the music restore and the 0.2 s background fade
			// start after the content has faded out. The background fade starts 0.25 s later, at
			// 0.35 s, so the whole close lasts 0.55 s.
			pos = _closeSequence.Insert(pos, HOTween.To(Content, 0.1f, "alpha", 0f));
			_closeSequence.Insert(pos, HOTween.To(Background.transform, 0.3f, "localPosition", ScreenTransition.ForegroundWithHeaderPosition));

			_closeSequence.Insert(pos, Singleton<AudioPlayer>.Instance.FadeAndRetrieveMusicVolume(0.3f));
			_closeSequence.Insert(pos + 0.25f, HOTween.To(Background, 0.2f, "alpha", 0f));

			_closeSequence.Play();
		}

		public void NextLevel() {
			Time.timeScale = 1;
			ResumeButton.isEnabled = false;

			// _paused is cleared directly, bypassing Resume, so Update plays no close animation if
			// Level.Paused reads false afterwards.
			Sequence sequence = new Sequence(new SequenceParms().OnComplete(delegate {
					ResumeButton.gameObject.SetActive(false);
					_paused = false;
					Level.LoadNextLevel();
			}));
			sequence.Insert(0, Singleton<AudioPlayer>.Instance.FadeAndRetrieveMusicVolume(0.2f));
			sequence.Insert(0, HOTween.To(Content, 0.2f, "alpha", 0f));
			sequence.Play();
		}

		public void Quit() {
			// Restores timeScale, which the open sequence's completion set to 0, before the
			// sequences are killed and the level quits.
			Time.timeScale = 1;
			if ( _openSequence != null ) {
				_openSequence.Kill();
			}
			if ( _closeSequence != null ) {
				_closeSequence.Kill();
			}
			Singleton<AudioPlayer>.Instance.FadeAndRetrieveMusicVolume(0);
			Level.Quit();
		}
	}
}
