using System;
using com.evnetec.minigames.util;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace com.evnetec.minigames.gui.dialog {
	/** Manages all the dialogs on game. Assumes that there is just one dialog on screen on a time. */
	public class DialogManager : MonoBehaviour {
		#region Editor Fields
		public Transform Confirmation;
		public Transform Confirmation3B;
		public Transform Loading;
		public Transform Background;
		#endregion

		private Transform _uiRoot;
		private Dialog _currentDialog; // For knowing if there is a dialog on screen when the user presses back button
		public Color[] Colors;
		public float MusicVolume = 0.5f;

		private void Awake() {
			// The UI root is looked up again after each scene load, because the old root goes away
			// with its scene.
			SceneManager.sceneLoaded += OnSceneLoaded;
		}

		private void OnSceneLoaded(Scene scene, LoadSceneMode loadSceneMode) {
			FindUIRoot();
		}

		/** Creates a dialog of given type and setup its color */
		private T Create<T>(UnityEngine.Object dialog, Color color) where T : Dialog {
			// Background
			var bg = CreateBackground(color.gamma);
			
			// Music: a dialog opened while another is still up keeps the level saved by the first
			if (_currentDialog == null) Singleton<AudioPlayer>.Instance.FadeAndSaveMusicVolume(MusicVolume, 0.3f);
			
			// Dialog
			var inst = Instantiate(dialog) as Transform;
			// The dialog is put under the background, so destroying the background removes the
			// dialog too.
			inst.parent = bg;
			inst.localScale = Vector3.one;
			bg.gameObject.SetActive(true);
			var comp = inst.GetComponent<T>();
			comp.Setup(color);
			// Only one dialog is tracked at a time, and opening a new one replaces the reference;
			// each dialog still takes its own background with it.
			comp.Destroyed += () => CloseDialog(bg, comp);
			_currentDialog = comp;
			
			return comp;
		}

		private Transform CreateBackground(Color color) {
			var background = Instantiate(Background);
			background.parent = _uiRoot.transform;
			background.localScale = Vector3.one;
			var sprite = background.GetComponentInChildren<UISprite>();
			// The backdrop keeps the dialog's hue but stays mostly see-through, at alpha 0.2.
			color.a = 0.2f;
			sprite.color = color;
			return background;
		}

		private void CloseDialog(Transform background, Dialog dialog) {
			if (background != null) Destroy(background.gameObject);
			if (_currentDialog != dialog) return;
			_currentDialog = null;
			
			// Music
			Singleton<AudioPlayer>.Instance.FadeAndRetrieveMusicVolume(0.3f);
		}

		private bool TryToGetRoot() {
			if(_uiRoot != null) return true;

			FindUIRoot();

			return _uiRoot != null;
		}

		private void FindUIRoot() {
			var root = FindObjectOfType<UIRoot>();
			_uiRoot = root == null ? null : root.transform;
		}

		public bool BackPressed() {
			if (_currentDialog == null || _currentDialog.IgnoreBack) return false;
			// Only the Dialog component is destroyed, not its object; OnDestroy still fires, so
			// the backdrop is cleaned up.
			Destroy(_currentDialog);
			return true;
		}

		#region Dialog Types
        private Color GetColorForType(DialogType type) {
            var i = (int)type;
            // Dialog types without a configured colour fall back to white.
            return i < Colors.Length ? Colors[i] : Color.white;
        }

        public void ShowConfirmation(DialogType type, string message, Action onYes, Action onNo) {
			// When there is no UI root, the choice defaults to "no" so the caller's flow still
			// continues.
			if (!TryToGetRoot()) {
				if (onNo != null) onNo();
				return;
			}
            Create<ConfirmationDialog>(Confirmation, GetColorForType(type)).Show(message, onYes, onNo);
        }

        public void ShowConfirmation(DialogType type, string message, Action onYes, Action onNo, Action onLater) {
			// The three-button form defaults to "later" when it cannot be shown.
			if (!TryToGetRoot()) {
				if (onLater != null) onLater();
				return;
			}
            Create<Confirmation3ButtonDialog>(Confirmation3B, GetColorForType(type)).Show(message, onYes, onNo, onLater);
		}

		public LoadingDialog ShowLoading() {
			// Returns null when there is no UI root, so callers must allow for a missing loading
			// dialog.
			return !TryToGetRoot() ? null : Create<LoadingDialog>(Loading, Color.white);
		}
		#endregion
	}
}
