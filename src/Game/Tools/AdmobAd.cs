/*
 * Interstitial provider on the Google Mobile Ads SDK. Init starts the SDK once, shared with
 * RewardedVideo through InitAdmob, and requests an ad. The load callbacks set _isLoaded or flag a
 * retry, and ShowNext and RetriveAds use those flags so a new request goes out only after a show
 * or a failure.
 */
using UnityEngine;
using GoogleMobileAds.Api;
using System;
using Assets.GameIntegration.Access;

namespace Assets.Game.Tools
{
    public class AdmobAd : AdBase
    {
        private const string AdmobAppId = "YOUR_ADMOB_APP_ID";
        private const string AdmobInterstitialAdUnitId = "YOUR_ADMOB_INTERSTITIAL_AD_UNIT_ID";

        public static bool IsMobileAdsInitialized = false;        
        
        private InterstitialAd interstitial;

        private bool _isLoaded, _isNeedLoadAds;

        /// <summary>
        /// Does nothing until the SDK is initialized; otherwise it passes the app's audio volume on
        /// to ads.
        /// </summary>
        public static void RefreshVolume()
        {
            if (IsMobileAdsInitialized)
            {
                MobileAds.SetApplicationVolume(AudioAccess.GetMinVolume());
                
            }
        }

        /// <summary>
        /// The static flag keeps the SDK from being initialized more than once per run.
        /// </summary>
        public static void InitAdmob()
        {
            if (!IsMobileAdsInitialized)
            {
                MobileAds.Initialize(AdmobAppId);
                IsMobileAdsInitialized = true;
                RefreshVolume();
            }
        }

        public override bool IsLoaded()
        {
            return _isLoaded;
        }

        public override void Init()
        {
            InitAdmob();
            interstitial = new InterstitialAd(AdmobInterstitialAdUnitId);
            interstitial.OnAdLoaded += OnAdmobLoaded;
            interstitial.OnAdFailedToLoad += OnAdmobFailedLoaded;
            LoadAds();
        }


        public override bool ShowNext()
        {
            // Both the local flag and the SDK must report a loaded ad; otherwise a reload is
            // flagged for the next RetriveAds.
            if (!_isLoaded || !interstitial.IsLoaded())
            {
                _isNeedLoadAds = true;
                return false;
            }

            interstitial.Show();
            // The shown ad is spent, so a new one must be requested.
            _isNeedLoadAds = true;
            _isLoaded = false;
            return true;
        }

        public override void RetriveAds()
        {
            if (_isNeedLoadAds)
            {
                LoadAds();
            }
        }

        /// <summary>
        /// Clearing both flags keeps RetriveAds from sending another request while this one is
        /// pending; a callback sets them again.
        /// </summary>
        private void LoadAds()
        {
            _isLoaded = false;
            _isNeedLoadAds = false;
            AdRequest request = new AdRequest.Builder().Build();
            interstitial.LoadAd(request);
        }

        private void OnAdmobLoaded(object sender, EventArgs e)
        {
            _isLoaded = true;
            _isNeedLoadAds = false;
        }

        /// <summary>
        /// The failure is logged and a retry flagged; AdHelper's throttling decides when the retry
        /// goes out.
        /// </summary>
        private void OnAdmobFailedLoaded(object sender, AdFailedToLoadEventArgs e)
        {
            Debug.LogException(new Exception(e.Message));
            _isLoaded = false;
            _isNeedLoadAds = true;
            
        }
    }
}
