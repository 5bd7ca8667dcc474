/*
 * When the menu starts and ShownAd is false, it sets the flag back to true and shows an
 * interstitial; if ads are turned off in settings, no ad is shown but the flag is still reset.
 */
using UnityEngine;

public class MainMenuAdManager : MonoBehaviour
{
    public static bool ShownAd = true;
    // Start is called before the first frame update
    void Start()
    {
        if (!ShownAd)
        {
            ShownAd = true;
            if (SettingsManager.currentSettings.ShowAds)
            {
                MonetizationManager.instance.ShowAndLoadNext();
            }

            Debug.Log("Showing Ad !");
        }
    }
}
