// Stand-in for NGUI's UICamera; not the real NGUI library.
// The host sends a click as NGUI's camera does: OnPress(true), OnPress(false), OnClick.
using UnityEngine;

public class UICamera : MonoBehaviour {
	public static Camera currentCamera;

	void Awake() {
		Camera cam = GetComponent<Camera>();
		if (cam != null) currentCamera = cam;
	}

	public static void Press(GameObject go, bool pressed) {
		if (Reachable(go)) go.SendMessage("OnPress", pressed);
	}

	public static void Click(GameObject go) {
		if (Reachable(go)) go.SendMessage("OnClick");
	}

	// A disabled button takes no events, like NGUI's buttons with their collider turned off.
	static bool Reachable(GameObject go) {
		if (!NGUITools.GetActive(go)) return false;
		UIButton button = go.GetComponent<UIButton>();
		if (button != null && !button.isEnabled) return false;
		UIImageButton image = go.GetComponent<UIImageButton>();
		return image == null || image.isEnabled;
	}
}
