/*
 * Shows the placement's ad only when it is ready, and returns whether it was shown.
 */
using UnityEngine.Advertisements;

public static class AdManager {
    public static bool ShowAd(string id) {
        bool ready = Advertisement.IsReady(id); 
        if (ready) {
            Advertisement.Show(id);
        }
        return ready;
    }
}
