// Stand-in for NGUI's NGUITools; not the real NGUI library.
using UnityEngine;

public static class NGUITools {
	public static float soundVolume = 1f;

	public static bool GetActive(Behaviour mb) {
		return mb && mb.enabled && mb.gameObject.activeInHierarchy;
	}

	public static bool GetActive(GameObject go) {
		return go && go.activeInHierarchy;
	}
}
