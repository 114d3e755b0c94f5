using UnityEngine;

namespace com.evnetec.minigames.gui.components {
    /** Generic class to use by buttons that must move down when being pressed */
    public class PushButton : MonoBehaviour {
        /** The object to be moved */
        public Transform Content;
        public UIButton Button;
        public UIImageButton ImageButton;
        public float LabelPressOffset;
        
        private float _normalPosition;
        private float _pressedPosition;
        private bool _enabled;

        private void Start() {
            // Both rest positions are read once at start, so later moves of the content in the
            // editor or by code are not picked up.
            _normalPosition = Content.transform.localPosition.y;
            _pressedPosition = _normalPosition + LabelPressOffset;
            _enabled = true;
        }

        private void OnPress(bool pressed) {
            // While disabled, the content stays where it is, so a press cannot shift it.
            if (!_enabled) return;
            // Change position when the button is pressed and released
            Vector3 v;
            if (pressed) {
                v = Content.transform.localPosition;
                v.y = _pressedPosition;
            } else {
                v = Content.transform.localPosition;
                v.y = _normalPosition;
            }
            Content.transform.localPosition = v;
        }

        public bool Enabled {
            set {
                _enabled = value;
                // Both NGUI button kinds must be assigned, because setting Enabled writes to each
                // of them.
                Button.isEnabled = value;
                ImageButton.isEnabled = value;
            }
        }
    }
}
