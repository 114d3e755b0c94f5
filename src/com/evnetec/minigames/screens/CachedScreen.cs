/*
 * Shows and hides a screen by toggling its game object.
 */
using UnityEngine;

namespace com.evnetec.minigames.screens {

	public class CachedScreen : MonoBehaviour {

		public virtual void Show() {
			gameObject.SetActive(true);
		}

		public virtual void Hide() {
			gameObject.SetActive(false);
		}
	}
}
