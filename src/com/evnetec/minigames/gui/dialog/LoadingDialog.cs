using UnityEngine;

namespace com.evnetec.minigames.gui.dialog {
	/**
	 * Shows a simple screen with a rotating object to show there is a network operation in execution.
	 */
	public class LoadingDialog : Dialog {
		private Transform _transform;
		private float _elapsed;

		private void Start () {
			_transform = transform;
			_elapsed = 0;
		}

		private void Update() {
			_elapsed += Time.deltaTime;
			// Turns in 90-degree steps every 0.15 seconds, giving a stepped spin.
			if (_elapsed < 0.15f) return;
			_elapsed = 0;
			_transform.Rotate(0, 0, -90);
		}
	}
}
