using UnityEngine;

namespace com.evnetec.minigames.gui.components {
    /** Popups a menu with given content. */
    public class PopupMenu : ToggleButton {
        public Transform Content;
        private BoxCollider _collider;
        private bool _visible;
        private bool _pressed;

        private void Awake() {
            // The bounds of this collider mark the area where a click does not close the menu.
            _collider = Content.GetComponent<Collider>() as BoxCollider;
            Visible = false;
        }

        private bool Visible {
            set {
                _visible = value;
                Content.gameObject.SetActive(_visible);
            }
        }

        /// <summary>
        /// Selecting the toggle also shows the menu content, and deselecting hides it.
        /// </summary>
        public override bool Selected {
            set {
                base.Selected = value;
                Visible = value;
            }
        }

        // Used by NGUI to know if the button is being pressed
        private void OnPress(bool pressed) {
            _pressed = pressed;
        }

        /// <summary>
        /// Presses on the button itself are left to OnClick, so the menu is not closed and then
        /// reopened in the same click.
        /// </summary>
        private void Update() {
            // If it's pressing the button, everything is fine
            if (!_visible || _pressed) return;
            
            // Otherwise, if the user left click somewhere outside the menu, close it
            if (!Input.GetMouseButtonDown(0)) return;
            // The screen point is converted with the NGUI camera so it is in the same world space
            // as the collider bounds.
            if (_collider.bounds.Contains(UICamera.currentCamera.ScreenToWorldPoint(Input.mousePosition))) return;
            Selected = false; // Close menu
        }
    }
}
