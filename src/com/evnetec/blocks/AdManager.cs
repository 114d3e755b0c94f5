/*
 * Shows a Unity Ads ad, either the default one or one for a placement id, and tells the caller
 * whether an ad was ready.
 */
namespace com.evnetec.blocks {
	using System;
	using UnityEngine.Advertisements;

	public static class AdManager {
		/// <summary>
		/// When this returns false, no ad is shown and onFinish is not invoked here.
		/// </summary>
		public static bool XShowAd (Action<ShowResult> onFinish) {
			bool isReady = Advertisement.IsReady();
			if (isReady) {
				Advertisement.Show(new ShowOptions { resultCallback = onFinish });
			}
			return isReady;
		}

		public static bool XShowAd (string id, Action<ShowResult> onFinish) {
			bool isReady = Advertisement.IsReady(id);
			if (isReady) {
				Advertisement.Show(id, new ShowOptions { resultCallback = onFinish });
			}
			return isReady;
		}
	}
}
