/*
 * Two-choice dialog. Show plays its sound, sets the message and stores the yes and no callbacks;
 * each handler runs its callback only if it is non-null, then closes the dialog.
 */
using System;
using com.evnetec.minigames.util;
using UnityEngine;

namespace com.evnetec.minigames.gui.dialog {
    /** Custom implementation of a dialog that warns the users and has two button options. */
    public class ConfirmationDialog : Dialog {
        public UILabel Label;
        public AudioClip Sound;
        private Action _yesCallback;
        private Action _noCallback;

        /// <summary>
        /// A later Show replaces both stored callbacks.
        /// </summary>
        public void Show(string message, Action onYes, Action onNo) {
            Singleton<AudioPlayer>.Instance.PlaySound(Sound);
            Label.text = message;
            _yesCallback = onYes;
            _noCallback = onNo;
        }

        public void OnYes() {
            if (_yesCallback != null) _yesCallback();
            Close();
        }

        public void OnNo() {
            if (_noCallback != null) _noCallback();
            Close();
        }
    }
}
