/*
 * Shows the end-of-level panel with tweened fades and slides, then hands control to the NextLevel,
 * ReplayLevel or Exit callback that the pressed button selects. Show resets widget alpha and
 * positions, then either restarts a cached open sequence or builds it on the first call. When the
 * open sequence completes, it shows the earned stars, asks for a rating on the last level, and may
 * freeze time while an ad plays. Next and replay share one cached close sequence that calls the
 * stored _currentCallback, while Quit builds a new close sequence on each call.
 */
using System;
using com.evnetec.blocks;
using com.evnetec.blocks.level.classic;
using com.evnetec.minigames.core;
using com.evnetec.minigames.util;
using com.evnetec.minigames.screens;
using Holoville.HOTween;
using Holoville.HOTween.Core;
using UnityEngine;
using UnityEngine.Advertisements;

public class LevelEndingScreen : MonoBehaviour {
	public UISprite Background;
	public UILabel CongratulationsLabel;
	public UIWidget ButtonsGroup;
	public UIButton NextLevelButton;
	public StarView StarView;

	public float CongratulationsLabelOffset;

	public Action NextLevel;
	public Action ReplayLevel;
	public Action Exit;
	
	/// <summary>
	/// Set just before the close sequence plays; the cached close sequence's completion delegate
	/// reads it, so one sequence serves both next and replay.
	/// </summary>
	Action _currentCallback;
	int _starCount;
	
	bool _isLast;
	VariableButtonGroup _buttonGroup;
	Sequence _openSequence;
	Sequence _closeSequence;
	bool _hasAds;
	
	void Awake() {
		_buttonGroup = ButtonsGroup.GetComponent<VariableButtonGroup>();
		if(_buttonGroup == null) {
			throw new Exception("There is no Variable Button Group attached to ButtonGroup.");
		}
	}
	
	public void Show(bool isLast, int starCount, bool hasAds) {
		// Stored in fields because the open sequence is built once and its completion delegate
		// reads these on every restart, not the first call's parameters.
		_starCount = starCount;
		_isLast = isLast;
		_hasAds = hasAds;
		
		NextLevelButton.gameObject.SetActive(!isLast);

		ButtonsGroup.alpha = 0f;

		gameObject.SetActive(true);
		
		_buttonGroup.Setup(!isLast);
		
		Background.gameObject.SetActive(true);

		CongratulationsLabel.transform.localPosition = Vector3.zero;
		CongratulationsLabel.alpha = 0f;
		Background.alpha = 0f;
		Background.transform.localPosition = ScreenTransition.ForegroundWithHeaderPosition;

		// A restart replays the tweens built on the first call; the label's target height was
		// computed from zero plus the offset, which still holds because the label is reset to zero
		// above.
		if(_openSequence != null) {
			_openSequence.Restart();
			return;
		}

		_openSequence = new Sequence(new SequenceParms()
			.Id("level_ending_open")
			.AutoKill(false)
			.OnComplete(delegate() {
				if(StarView != null) {
					StarView.Show(_starCount);		
				}

				if(_isLast) {
					Singleton<GameController>.Instance.CheckRating(true);
				}
				
				if(!_hasAds) {
					return;
				}
				
				// Time stays frozen while the ad runs and goes back to 1 only in the ad's result
				// callback, whatever the result.
				Time.timeScale = 0f;

				Ads.Show(delegate(ShowResult result) {
					Time.timeScale = 1f;
				});
			}));

		// Insert returns the sequence's duration so far, so each step chains: label fades 0–0.5s,
		// background fades 0.9–1.0s, slides 1.0–1.4s, label rises 1.4–1.7s, buttons fade in
		// 1.8–1.9s.
		float insert = 0;
		insert = _openSequence.Insert(insert, HOTween.To(CongratulationsLabel, 0.5f, "alpha", 1f));
		insert = _openSequence.Insert(insert + 0.4f, HOTween.To(Background, 0.1f, "alpha", 1f));
		insert = _openSequence.Insert(insert, HOTween.To(Background.transform, 0.4f, "localPosition", Vector3.zero));

		Vector3 labelPosition = CongratulationsLabel.transform.localPosition;
		labelPosition.y += CongratulationsLabelOffset;
		insert = _openSequence.Insert(insert, HOTween.To(CongratulationsLabel.transform, 0.3f, "localPosition", labelPosition));

		_openSequence.Insert(insert + 0.1f, HOTween.To(ButtonsGroup, 0.1f, "alpha", 1f));
		// This runs only when the sequence is first built, so a later Show keeps the first call's
		// choice even if hasAds differs.
		if(hasAds) {
			_openSequence.AppendInterval(1f);
		}
		_openSequence.Play();
	}

	public void GotoNextLevel() {
		_currentCallback = NextLevel;
		PlayCloseSequence();
	}

	void PlayCloseSequence() {
		if(_closeSequence != null) {
			_closeSequence.Restart();
			return;
		}
		
		_closeSequence = CreateCloseSequence(delegate() {
			gameObject.SetActive(false);

			if(_currentCallback != null) {
				_currentCallback();
			}
		});
		// Kept alive so later next or replay presses can restart it.
		_closeSequence.autoKillOnComplete = false;
		_closeSequence.Play();
	}

	public void ReplayCurrentLevel() {
		_currentCallback = ReplayLevel;
		PlayCloseSequence();
	}

	public void Quit() {
		Singleton<AudioPlayer>.Instance.FadeAndRetrieveMusicVolume(2f);
		// Built on every call rather than reused, and its callback calls Exit directly instead of
		// going through _currentCallback.
		Sequence sequence = CreateCloseSequence(delegate() {
			gameObject.SetActive(false);
			
			if(Exit != null) {
				Exit();
			}
		});
		sequence.Play();
	}

	Sequence CreateCloseSequence(TweenDelegate.TweenCallback onComplete) {
		var sequence = new Sequence(new SequenceParms()
			.Id("level_ending_close")
			.OnComplete(onComplete));
		
		// Stars hide at once, buttons fade 0.15–0.25s and the label 0.2–0.4s; the background is
		// not faded here.
		sequence.InsertCallback(0f, StarView.Hide);
		
		sequence.Insert(0.15f, HOTween.To(ButtonsGroup, 0.1f, "alpha", 0f));
		sequence.Insert(0.2f, HOTween.To(CongratulationsLabel, 0.2f, "alpha", 0f));
		
		return sequence;
	}
}
