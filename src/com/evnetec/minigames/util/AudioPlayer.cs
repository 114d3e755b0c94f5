using System.Linq;

using UnityEngine;
using Holoville.HOTween;

namespace com.evnetec.minigames.util {
	[Prefab("[Audio Player]")]
	public class AudioPlayer : Singleton<AudioPlayer> {

		/// <summary>
		/// The (one and only and doubled) audio source
		/// </summary>
		private AudioSource _sound;

		/// <summary>
		/// The volume of the audio source
		/// </summary>
		[SerializeField]
		private float _soundVolume;

		/// <summary>
		/// The (one and only and doubled) audio source
		/// for music
		/// </summary>
		private AudioSource _music;

		/// <summary>
		/// The desired volume/intesity for the music.
		/// Used for fadeouts for instance
		/// </summary>
		private float _currentMusicVolume = 0f;

		/// <summary>
		/// The volume of the audio source
		/// </summary>
		[SerializeField]
		private float _musicVolume;

		/// <summary>
		/// The old volume, used when fading music...
		/// </summary>
		private float _oldVolume;

		private void Awake() {
			// Need to outlive single screens
			DontDestroyOnLoad(this.gameObject);

			// Two sources on one object keep volume, pitch and mute separate for effects and
			// music.
			_sound = this.gameObject.AddComponent<AudioSource>();
			_sound.playOnAwake = false;
			_music = this.gameObject.AddComponent<AudioSource>();
			_music.playOnAwake = false;
		}

		/// <summary>
		/// The volume used for playing sounds. Value between [0..1]
		/// </summary>
		/// <value>The volume.</value>
		public float SoundVolume {
			get {
				return _soundVolume;
			}
			set {
				_soundVolume = Mathf.Clamp01(value);
				// Making sure NGUI respects the AudioPlayer mute state
				NGUITools.soundVolume = (SoundMuted ? 0f : _soundVolume);
			}
		}

		/// <summary>
		/// Mute or unmute the sound effects
		/// and also native NGUI UISounds
		/// </summary>
		/// <value><c>true</c> if sound muted; otherwise, <c>false</c>.</value>
		public bool SoundMuted {
			get {
				return _sound.mute;
			}
			set {
				_sound.mute = value;
				// Making sure NGUI respects the AudioPlayer mute state
				NGUITools.soundVolume = (value ? 0f : _soundVolume);
			}
		}

		/// <summary>
		/// Plays a sound at the master volume
		/// </summary>
		/// <param name="clip">Clip.</param>
		public void PlaySound(AudioClip clip) {
			PlaySound(clip, 1f, 1f);
		}

		/// <summary>
		/// Plays a sound at the specified volume.
		/// It's factored with the master volume
		/// </summary>
		/// <param name="clip">Clip.</param>
		/// <param name="volume">Volume.</param>
		public void PlaySound(AudioClip clip, float volume) {
			// Self explanatory
			PlaySound(clip, volume, 1f);
		}

		/// <summary>
		/// Plays a sound at the specified volume and pitch. 
		/// It's factored with the master volume
		/// </summary>
		/// <param name="clip">Clip.</param>
		/// <param name="volume">Volume.</param>
		/// <param name="pitch">Pitch.</param>
		public void PlaySound(AudioClip clip, float volume, float pitch) {
			if (clip == null) {
				// It's ok scripters...
				Debug.LogWarning("No sound to play");
				return;
			}
			// Setting volume
			_sound.volume = _soundVolume * volume;
			// Setting pitch
			_sound.pitch = pitch;
			_sound.PlayOneShot(clip);
		}

		/// <summary>
		/// The volume used for playing music
		/// Value between [0..1]
		/// </summary>
		/// <value>The volume.</value>
		public float MusicVolume {
			get {
				return _musicVolume;
			}
			set {
				_musicVolume = Mathf.Clamp01(value);
				if (_music.isPlaying) {
					// Example: master 0.6 times track factor 0.5 gives 0.3. While stopped, only
					// the field changes and PlayMusic applies it at the next start.
					_music.volume = _musicVolume * _currentMusicVolume;
				}
			}
		}

		/// <summary>
		/// Mute or unmute the current music
		/// </summary>
		/// <value><c>true</c> if music muted; otherwise, <c>false</c>.</value>
		public bool MusicMuted {
			get {
				return _music.mute;
			}
			set {
				_music.mute = value;
			}
		}

		/// <summary>
		/// Determines if the specified clip is playing at the moment
		/// </summary>
		/// <returns><c>true</c> if this instance is music playing the specified clip; otherwise, <c>false</c>.</returns>
		/// <param name="clip">Clip.</param>
		public bool IsMusicPlaying(AudioClip clip) {
			// A stopped or paused clip counts as not playing, so PlayMusic starts it again.
			return _music.isPlaying && _music.clip == clip;
		}

		/// <summary>
		/// Plays the music at master volume
		/// </summary>
		/// <param name="clip">Clip.</param>
		public void PlayMusic(AudioClip clip) {
			PlayMusic(clip, 1f, true);
		}

		/// <summary>
		/// Plays the music at factored master volume
		/// </summary>
		/// <param name="clip">Clip.</param>
		/// <param name="volume">Volume.</param>
		public void PlayMusic(AudioClip clip, float volume) {
			PlayMusic(clip, volume, true);
		}

		/// <summary>
		/// Plays the music at factored master volume with non default loop type
		/// </summary>
		/// <param name="clip">Clip.</param>
		/// <param name="volume">Volume.</param>
		/// <param name="loop"></param>
		public void PlayMusic(AudioClip clip, float volume, bool loop) {
			
			if (clip == null) {
				// A null clip only clears the assigned clip and plays nothing.
				_music.clip = null;
				return;
			}
				
			// If music is already playing we don't do anything
			// about it
			if (IsMusicPlaying(clip)) {
				// The same clip keeps playing, so its earlier volume factor and loop setting stay.
				return;
			}
			
			// Keeping the per-track factor lets later MusicVolume changes rescale the track
			// without losing it.
			_currentMusicVolume = volume;
			_music.volume = MusicVolume * volume;
			_music.clip = clip;
			_music.loop = loop;
			_music.Play();
		}

		/// <summary>
		/// Stops the current music.
		/// </summary>
		public void StopCurrentMusic() {
			if (!_music.isPlaying) {
				return;
			}
			_music.Stop();
		}

		/// <summary>
		/// Fades out the current music and fades in the new 
		/// one, but wait using default timing (0.5 seconds)
		/// </summary>
		public void FadeToMusic(AudioClip music) {
			FadeToMusic(music, 0.5f);
		}

		/// <summary>
		/// Fades out the current music and fades in the new 
		/// but can specify fade speed
		/// </summary>
		public void FadeToMusic(AudioClip music, float fadeTime) {
			// No need to do anything if the clip is already playing
			if (IsMusicPlaying(music)) {
				return;
			}

			// Just to be safe we kill all previous tweening tasks before
			// doing anything
			if (HOTween.IsTweening(this)) {
				// Completing rather than killing jumps a running fade to its end, so the volume
				// read next is that tween's target.
				HOTween.Complete(this);
			}

			// The fade back up must target the level from before the fade down.
			float oldVolume = MusicVolume;
			Sequence sequence = new Sequence();
			// HOTween finds MusicVolume by name through reflection, so renaming the property
			// breaks every fade here. Fading the master level leaves each track's own factor
			// untouched.
			sequence.Append(HOTween.To(this, fadeTime, "MusicVolume", 0f));
			sequence.AppendCallback(() => {
				// The clip switches while the master volume sits at 0, so the cut is silent. The
				// new track gets factor 1 and loops.
				PlayMusic(music);
			});
			sequence.Append(HOTween.To(this, fadeTime, "MusicVolume", oldVolume));
			sequence.Play();
		}

		/// <summary>
		/// Fades down the current music, but keeps a reference
		/// to the current music volume and hold a reference to the 
		/// tween
		/// </summary>
		public Tweener FadeAndSaveMusicVolume(float volumeFactor, float fadeTime) {
			// Just to be safe we kill all previous tweening tasks before
			// doing anything
			if (HOTween.IsTweening(this)) {
				// Completing first makes the saved level the end point of any fade already
				// running.
				HOTween.Complete(this);
			}

			_oldVolume = MusicVolume;
			// Example: saved 0.8 times factor 0.25 fades to 0.2. The saved level is what
			// FadeAndRetrieveMusicVolume restores.
			float newVolume = _oldVolume * volumeFactor;
			if (fadeTime <= float.Epsilon) {
				// No time is the same as just setting it
				// right away
				MusicVolume = newVolume;
				// Callers get null whenever the change was applied at once, so check before using
				// the tweener.
				return null;
			} else {
				// Returns the tween for setting it
				return HOTween.To(this, fadeTime, "MusicVolume", newVolume);
			}
		}

		/// <summary>
		/// Fades up the music to the last point saved to the reference (end of
		/// a FadeAndSaveMusicVolume tween)
		/// </summary>
		public Tweener FadeAndRetrieveMusicVolume(float fadeTime) {
			return FadeAndRetrieveMusicVolume(_music.clip, fadeTime);
		}

		/// <summary>
		/// Fades up the music to the last point saved to the reference (end of
		/// a FadeAndSaveMusicVolume tween)
		/// This method just makes sure the specified clip is actually playing
		/// </summary>
		public Tweener FadeAndRetrieveMusicVolume(AudioClip clip, float fadeTime) {
			// Just to be safe we kill all previous tweening tasks before
			// doing anything
			if (HOTween.IsTweening(this)) {
				HOTween.Complete(this);
			}

			// Restarts the clip at factor 1 only when it is not already playing.
			PlayMusic(clip);
			if (fadeTime <= float.Epsilon) {
				// If nothing was saved yet, _oldVolume is still 0 and the music ends up silent.
				MusicVolume = _oldVolume;
				return null;
			} else {
				// Returns the tween for setting it
				return HOTween.To(this, fadeTime, "MusicVolume", _oldVolume);
			}
		}
	}
}
