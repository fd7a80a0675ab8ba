// Stand-in for Google Mobile Ads' InterstitialAd (ad SDK, not rebuilt): LoadAd succeeds at once and raises OnAdLoaded; Show writes a console line. No network.
using System;

namespace GoogleMobileAds.Api
{
    public class InterstitialAd
    {
        private readonly string _adUnitId;
        private bool _isLoaded;

        public InterstitialAd(string adUnitId)
        {
            _adUnitId = adUnitId;
        }

        public event EventHandler<EventArgs> OnAdLoaded;

        // Never raised: loading always succeeds.
#pragma warning disable 0067
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
#pragma warning restore 0067

        public void LoadAd(AdRequest request)
        {
            _isLoaded = true;
            EventHandler<EventArgs> handler = OnAdLoaded;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        public bool IsLoaded()
        {
            return _isLoaded;
        }

        public void Show()
        {
            if (!_isLoaded)
            {
                Console.WriteLine("[GoogleMobileAds] interstitial " + _adUnitId + " not loaded; nothing shown");
                return;
            }

            _isLoaded = false;
            Console.WriteLine("[GoogleMobileAds] interstitial " + _adUnitId + " shown");
        }
    }
}
