// Stand-in for Google Mobile Ads (GoogleMobileAds.Api): no ad network; an ad loads at once, shows nothing and writes a line where it would show.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public enum AdPosition { Top, Bottom }

    public class BannerView
    {
        readonly AdPosition position;
        public event EventHandler<EventArgs> OnAdLoaded;

        public BannerView(string adUnitId, AdPosition position) { this.position = position; }
        public float GetHeightInPixels() { return 100f; }

        public void LoadAd()
        {
            Debug.Log("AdMob: banner shown at the " + position);
            OnAdLoaded?.Invoke(this, EventArgs.Empty);
        }
    }

    public class InterstitialAd
    {
        bool loaded;

        public InterstitialAd(string adUnitId) { }
        public void LoadAd() { loaded = true; }
        public bool IsLoaded() { return loaded; }
        public void Show() { Debug.Log("AdMob: full-screen ad shown"); }
    }
}
