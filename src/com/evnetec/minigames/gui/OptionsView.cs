/*
 * Applies the saved sound and music mute flags on Awake and toggles them from UI buttons. Each
 * change goes to both the AudioPlayer singleton and the persistence store, so playback and saved
 * state stay in step.
 */
using com.evnetec.minigames.gui.components;
using com.evnetec.minigames.util;
using UnityEngine;

namespace com.evnetec.minigames.gui {
    /** Options view controller */
    public class OptionsView : MonoBehaviour {
        public ToggleButton SoundToggle;
        public ToggleButton MusicToggle;
        private core.Persistence _persistence;
        private AudioPlayer _audioPlayer;

        private void Awake() {
            var controller = Singleton<core.GameController>.Instance;
            _persistence = controller.Persistence;
            _audioPlayer = Singleton<AudioPlayer>.Instance;
            SetSoundMuted(_persistence.SoundMuted, true);
            SetMusicMuted(_persistence.MusicMuted, true);
        }

        private void SetSoundMuted(bool muted, bool updateButton) {
            _audioPlayer.SoundMuted = muted;
            _persistence.SoundMuted = muted;
            if (updateButton) SoundToggle.Selected = muted;
        }

        private void SetMusicMuted(bool muted, bool updateButton) {
            _audioPlayer.MusicMuted = muted;
            _persistence.MusicMuted = muted;
            if (updateButton) MusicToggle.Selected = muted;
        }

        // UI button
        public void ToggleSound() {
            // The new value comes from the AudioPlayer's current flag. The toggle is left
            // untouched because the ToggleButton flips its own Selected in OnClick.
            SetSoundMuted(!_audioPlayer.SoundMuted, false);
        }

        // UI button
        public void ToggleMusic() {
            SetMusicMuted(!_audioPlayer.MusicMuted, false);
        }
    }
}
