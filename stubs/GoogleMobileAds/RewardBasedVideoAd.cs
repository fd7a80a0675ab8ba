// Stand-in for Google Mobile Ads' RewardBasedVideoAd (ad SDK, not rebuilt): LoadAd succeeds at once and raises OnAdLoaded; Show writes a console line and raises OnAdRewarded. No network.
using System;

namespace GoogleMobileAds.Api
{
    public class RewardBasedVideoAd
    {
        private static readonly RewardBasedVideoAd _instance = new RewardBasedVideoAd();

        private string _adUnitId;
        private bool _isLoaded;

        private RewardBasedVideoAd()
        {
        }

        public static RewardBasedVideoAd Instance
        {
            get { return _instance; }
        }

        public event EventHandler<EventArgs> OnAdLoaded;

        public event EventHandler<Reward> OnAdRewarded;

        public void LoadAd(AdRequest request, string adUnitId)
        {
            _adUnitId = adUnitId;
            _isLoaded = true;
            EventHandler<EventArgs> handler = OnAdLoaded;
            if (handler != null)
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// The video counts as watched to the end: the loaded state is cleared, then OnAdRewarded
        /// is raised.
        /// </summary>
        public void Show()
        {
            if (!_isLoaded)
            {
                Console.WriteLine("[GoogleMobileAds] rewarded video not loaded; nothing shown");
                return;
            }

            _isLoaded = false;
            Console.WriteLine("[GoogleMobileAds] rewarded video " + _adUnitId + " shown");
            EventHandler<Reward> handler = OnAdRewarded;
            if (handler != null)
                handler(this, new Reward());
        }
    }
}
