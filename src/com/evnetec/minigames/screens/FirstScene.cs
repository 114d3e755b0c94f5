/*
 * Plays blips of rising pitch and a completion sound, then opens the main screen. Each blip raises
 * the pitch by PitchIncrement (0.8, 1.0, 1.2 by default), and AnimationFinished resets it to
 * Pitch.
 */
using UnityEngine;
using com.evnetec.minigames.core;
using com.evnetec.minigames.util;

namespace com.evnetec.minigames.screens {
	public class FirstScene : MonoBehaviour {
		public AudioClip Blip;
		public AudioClip Complete;
		private float _pitch;

		public float Pitch = 0.8f;
		public float PitchIncrement = 0.2f;

		void Awake() {
			_pitch = Pitch;
		}

		public void AnimationFinished() {
			_pitch = Pitch;
			Singleton<GameController>.Instance.GotoMainScreen();
		}

		public void PlayBlip() {
			Singleton<AudioPlayer>.Instance.PlaySound(Blip, 1, _pitch);
			_pitch += PitchIncrement;
		}

		public void PlayComplete() {
			Singleton<AudioPlayer>.Instance.PlaySound(Complete);
		}
	}
}
