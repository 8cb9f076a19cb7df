/*
 * Keeps one ad object across scene loads. On Start it requests a full-screen ad, instantiates the
 * banner backdrop prefab and loads a bottom banner whose loaded event sizes the backdrop.
 * ShowFullScreen shows the current full-screen ad only if it has loaded, then requests a new one.
 */
using UnityEngine;

namespace Torvotor.Utils
{
    using GoogleMobileAds.Api;

    /// <summary>
    /// Kept across scenes: the full-screen ad and the bottom banner with its backdrop.
    /// </summary>
    public class AdMobManager : MonoBehaviour
    {
        public static AdMobManager Instance;
        public string interstitialAdUnitId = "ca-app-pub-interstitial";
        public string bannerAdUnitId = "ca-app-pub-banner";

        InterstitialAd interstitial;
        BannerView banner;

        void Awake()
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }

        void Start()
        {
            RequestInterstitial();
            AdMobBannerBackground background = Instantiate(Resources.Load<GameObject>(AdMobBannerBackground.PREFAB_PATH)).GetComponent<AdMobBannerBackground>();
            banner = new BannerView(bannerAdUnitId, AdPosition.Bottom);
            // The height passed is the banner's share of the screen height; for example, 100 px on
            // a 1920 px screen gives about 0.052.
            banner.OnAdLoaded += (sender, args) => background.SetHeight(banner.GetHeightInPixels() / Screen.height, AdPosition.Bottom);
            banner.LoadAd();
        }

        public void ShowFullScreen()
        {
            if (interstitial.IsLoaded())
            {
                interstitial.Show();
            }
            // The request runs whether or not an ad was shown, replacing the old ad object with a
            // new one that starts loading.
            RequestInterstitial();
        }

        void RequestInterstitial()
        {
            interstitial = new InterstitialAd(interstitialAdUnitId);
            interstitial.LoadAd();
        }
    }
}
