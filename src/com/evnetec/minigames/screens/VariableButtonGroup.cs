/*
 * Setup shows or hides HiddenButton and moves the whole group to a different y. When the button is
 * hidden, it is also placed at BaseButton's position.
 */
using UnityEngine;

namespace com.evnetec.minigames.screens {
	public class VariableButtonGroup : MonoBehaviour {
		public UIButton BaseButton;
		public UIButton HiddenButton;
		public float HiddenButtonVisibleY = -15;
		public float GroupVisibleY = -17;
		public float GroupInvisibleY = -50;

		public void Setup(bool visible) {
			if ( visible ) {
				HiddenButton.transform.localPosition = new Vector3(0, HiddenButtonVisibleY, 0);
				HiddenButton.gameObject.SetActive(true);
				transform.localPosition = new Vector3(0, GroupVisibleY, 0);
			} else {
				HiddenButton.transform.localPosition = BaseButton.transform.localPosition;
				HiddenButton.gameObject.SetActive(false);
				transform.localPosition = new Vector3(0, GroupInvisibleY, 0);
			}
		}
	}
}
