/*
 * Shows an ad whenever the advertising service reports one ready.
 */
using UnityEngine;
using UnityEngine.Advertisements;

public class AdsMg : MonoBehaviour {

    public static void CheckAds() {
        if (Advertisement.IsReady()) {
            Advertisement.Show();
        }
    }
}
