// Stand-in for the Google Mobile Ads plugin (plain .NET replacement; no ad network here). Requests
// are made and counted, but no ad ever loads: IsLoaded() is false, as on an unpaid device offline.
namespace GoogleMobileAds
{
}

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static string initializedAppId { get; private set; }
        public static void Initialize(string appId) { initializedAppId = appId; }
    }

    public class AdRequest
    {
        public class Builder
        {
            public AdRequest Build() { return new AdRequest(); }
        }
    }

    public class InterstitialAd
    {
        public static int requestCount { get; private set; }
        public static int showCount { get; private set; }

        public InterstitialAd(string adUnitId) { }

        public void LoadAd(AdRequest request) { requestCount++; }
        public bool IsLoaded() { return false; }
        public void Show() { showCount++; }
    }
}
