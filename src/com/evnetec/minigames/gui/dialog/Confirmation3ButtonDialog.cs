/*
 * Three-choice dialog. Show plays its sound, sets the message and keeps the three callbacks. Each
 * button handler runs its callback, when one was given, before Close destroys the dialog.
 */
using System;
using com.evnetec.minigames.util;
using UnityEngine;

namespace com.evnetec.minigames.gui.dialog {
    /** Custom implementation of a dialog that warns the users and has three button options. */
    public class Confirmation3ButtonDialog : Dialog {
        public UILabel Label;
        public AudioClip Sound;
        private Action _yesCallback;
        private Action _noCallback;
        private Action _laterCallback;

        public void Show(string message, Action onYes, Action onNo, Action onLater) {
            Singleton<AudioPlayer>.Instance.PlaySound(Sound);
            Label.text = message;
            _yesCallback = onYes;
            _noCallback = onNo;
            _laterCallback = onLater;
        }

        public void OnYes() {
            if (_yesCallback != null) _yesCallback();
            Close();
        }

        public void OnNo() {
            if (_noCallback != null) _noCallback();
            Close();
        }

        /// <summary>
        /// The callback runs before Close, so a callback that opens another dialog does so while
        /// this one still exists.
        /// </summary>
        public void OnLater() {
            if (_laterCallback != null) _laterCallback();
            Close();
        }
    }
}
