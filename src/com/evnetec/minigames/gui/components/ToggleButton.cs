/*
 * Button that tracks a selected flag and shows it by recoloring its UIButton, flipping the flag on
 * each click.
 */
using UnityEngine;

namespace com.evnetec.minigames.gui.components {
    [RequireComponent(typeof(UIButton))]
    public class ToggleButton : MonoBehaviour {
        public Color NormalColor = Color.white;
        public Color SelectedColor = Color.white;

        /** Determines if the button is selected */
        [SerializeField]
        protected bool _selected;
        
        protected UIButton _button;

        private void Awake() {
            if (_button == null) _button = GetComponent<UIButton>();
        }

        public virtual bool Selected {
            get { return _selected; }
            set {
                _selected = value;
                var color = _selected ? SelectedColor : NormalColor;
                // Another script can set Selected before this component's Awake has run, so the
                // UIButton is looked up here on demand.
                if (_button == null) Awake();
                _button.defaultColor = _button.hover = color;
                _button.UpdateColor(true, true);
            }
        }

        protected virtual void OnClick() {
            Selected = !_selected;
        }
    }
}
