using System.Collections;
using com.evnetec.minigames.core;
using com.evnetec.minigames.gui.dialog;
using com.evnetec.minigames.util;
using UnityEngine;
using UnityEngine.Analytics;

namespace com.evnetec.minigames.gui {
    /** The script for opening a URL. */
    public class NavigatoToURL : MonoBehaviour {
        public string AnalyticsEventName;
        public string URL;
        public float RetryDelay = 1;
        public string AlternateURL; // Only gets opened if the URL fails

        private LoadingDialog _loading;
        private bool _leftApp;

        /** Opens the URL */
        public void Navigate() {
            if (string.IsNullOrEmpty(URL)) {
                if (string.IsNullOrEmpty(AlternateURL)) {
                    Debug.LogError("There is no URL nor Alternate URL to navigate to.", gameObject);
                    return;
                }
                _loading = Singleton<GameController>.Instance.DialogManager.ShowLoading();
                if(!string.IsNullOrEmpty(AnalyticsEventName)) Analytics.CustomEvent(AnalyticsEventName);
                Application.OpenURL(AlternateURL);
            } else {
                _loading = Singleton<GameController>.Instance.DialogManager.ShowLoading();
                if(!string.IsNullOrEmpty(AnalyticsEventName)) Analytics.CustomEvent(AnalyticsEventName);
                StartCoroutine(OpenPage());
            }
        }

        // Opens the main URL and waits, if it fails, it opens the alternate URL.
        private IEnumerator OpenPage() {
            // A pause left over from an earlier navigation does not count for this one.
            _leftApp = false;
            Application.OpenURL(URL);
            // If the app was paused during the wait, the main URL is taken to have opened and the
            // alternate is skipped.
            yield return new WaitForSeconds(RetryDelay);
            Debug.Log(_leftApp);
            // The flag is cleared so that a later Navigate starts fresh.
            if (_leftApp) _leftApp = false;
            else if (!string.IsNullOrEmpty(AlternateURL)) {
                Application.OpenURL(AlternateURL);
                // When the alternate URL is opened, the loading dialog is left open, and pausing
                // the app closes it.
                yield break;
            }
            else {
                Debug.LogError("Could not reach URL " + URL + " and Alternate URL is empty.");
                CloseLoading();
                yield break;
            }
            CloseLoading();
        }

        // First event called when leaving the game. Useful to know if the URL worked by potentially waiting less time.
        private void OnApplicationPause(bool paused) {
            // Pauses only count while a navigation is in progress, shown by an open loading
            // dialog.
            if (_loading == null) return;
            _leftApp = true;
            if (paused) return;
            // On returning to the game, the loading dialog is closed.
            CloseLoading();
        }

        private void CloseLoading() {
            if(_loading != null) _loading.Close();
            _loading = null;
        }
    }
}
