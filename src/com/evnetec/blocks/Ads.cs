/*
 * Shows a Unity Ads ad, but only when one is ready.
 */
namespace com.evnetec.blocks {
	using System;
	using UnityEngine.Advertisements;

	public static class Ads {
		public static void Show () {
			if (Advertisement.IsReady()) {
				Advertisement.Show();
			}
		}
		public static void Show (Action<ShowResult> onFinish) {
			if (Advertisement.IsReady()) {
				Advertisement.Show(new ShowOptions { resultCallback = onFinish });
			} else if (onFinish != null) {
				onFinish(ShowResult.Failed);
			}
		}
	}
}
