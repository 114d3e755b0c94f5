/*
 * Shows the level title and move count over a background, fades them out, slides the background to
 * the header position, then hides itself and calls CanStart. The sequence is built once with
 * auto-kill off and restarted on later calls. Show first resets the widgets' alpha and positions,
 * so each restart begins from the same state. Start fades the music to zero, and the sequence
 * brings it back with this screen's clip as the title appears.
 */
using com.evnetec.minigames.util;
using Holoville.HOTween;
using UnityEngine;

namespace com.evnetec.minigames.screens {
	public class LevelStartScreen : MonoBehaviour {
		public UISprite Background;
		public UILabel LevelNameLabel;
		public UILabel MovementsLabel;
		public AudioClip Music;
		
		Sequence _sequence;
		
		public System.Action CanStart;

		void Start() {
			// Detached from its anchors so its position can be tweened freely.
			Background.leftAnchor.target = null;
			Background.rightAnchor.target = null;
			Background.bottomAnchor.target = null;
			Background.topAnchor.target = null;
		
			Singleton<AudioPlayer>.Instance.FadeAndSaveMusicVolume(0f, 0);
		}

		public void Show(string title, int movementsCount) {
			LevelNameLabel.text = title;
			LevelNameLabel.gameObject.SetActive(true);
			LevelNameLabel.alpha = 0f;

			MovementsLabel.text = "moves: " + movementsCount;
			MovementsLabel.alpha = 0f;

			Background.transform.localPosition = Vector3.zero;
			Background.alpha = 1;

			gameObject.SetActive(true);
			Background.gameObject.SetActive(true);

			if(_sequence != null) {
				_sequence.Restart();
				return;
			}

			_sequence = new Sequence(new SequenceParms()
					.Id("level_start")
					.AutoKill(false)
					.OnComplete(delegate() {
						Background.gameObject.SetActive(false);
						LevelNameLabel.gameObject.SetActive(false);
						gameObject.SetActive(false);
						
						if(CanStart != null) {
							CanStart();
						}
					})
			);

			// Timeline: title fades in 0.4–0.9s, music returns at 0.9s, moves fade in 1.0–1.5s,
			// they fade out from 2.1s and 2.2s, the background slides 2.7–3.2s and fades 3.4–3.5s.
			float insert = 0.4f;
			insert = _sequence.Insert(insert, HOTween.To(LevelNameLabel, 0.5f, "alpha", 1f));
			_sequence.InsertCallback(insert,
				delegate() {
					Singleton<AudioPlayer>.Instance.FadeAndRetrieveMusicVolume(Music, 0.5f);
				}
			);
			insert = _sequence.Insert(insert + 0.1f, HOTween.To(MovementsLabel, 0.5f, "alpha", 1f));

			_sequence.Insert(insert + 0.6f, HOTween.To(LevelNameLabel, 0.3f, "alpha", 0f));
			_sequence.Insert(insert + 0.7f, HOTween.To(MovementsLabel, 0.3f, "alpha", 0f));

			insert += 1.2f;
			insert = _sequence.Insert(insert, HOTween.To(Background.transform, 0.5f, "localPosition", ScreenTransition.ForegroundWithHeaderPosition));
			_sequence.Insert(insert + 0.2f, HOTween.To(Background, 0.1f, "alpha", 0f));
			
			_sequence.Play();
		}
	}
}
