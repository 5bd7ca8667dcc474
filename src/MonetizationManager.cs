/*
 * Keeps one persistent instance that loads Google interstitial ads. Joining a Photon lobby
 * initialises the ads SDK and requests one ad. ShowAndLoadNext shows that ad if it is ready, and
 * requests a replacement either way.
 */
using UnityEngine;
using GoogleMobileAds;
using Photon.Pun;

public class MonetizationManager : MonoBehaviourPunCallbacks
{
    public static MonetizationManager instance;

    private GoogleMobileAds.Api.InterstitialAd interstitial;

    [SerializeField]
    string appId = "YOUR_ADMOB_APP_ID";
    [SerializeField]
    string Intr_adUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";

    private void Awake()
    {
        DontDestroyOnLoad(this);

        // The first instance becomes instance; any later copy destroys its own object.
        if(instance == null)
        {
            instance = this;
        }
        else
        {
            DestroyObject(gameObject);
        }
    }

    public override void OnJoinedLobby()
    {
        // Initialize the Google Mobile Ads SDK.
        GoogleMobileAds.Api.MobileAds.Initialize(appId);

        RequestInterstitial();

    }
    void RequestInterstitial()
    {
        interstitial = new GoogleMobileAds.Api.InterstitialAd(Intr_adUnitId);

        // Create an empty ad request.
        GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder().Build();

        // Load the interstitial with the request.
        interstitial.LoadAd(request);
    }

    /// <summary>
    /// Returns true only when a loaded ad was shown; before any lobby join, interstitial is null,
    /// so the call returns false and starts a first request.
    /// </summary>
    public bool ShowAndLoadNext()
    {
        if (interstitial != null && interstitial.IsLoaded())
        {
            interstitial.Show();
            RequestInterstitial();
            return true;
        }
        else
        {
            RequestInterstitial();
            return false;
        }
    }
}
