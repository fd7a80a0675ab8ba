/*
 * Requests a rewarded video from Vungle and AdMob at the same time and shows whichever is ready,
 * AdMob first. LoadNext sets up both SDKs once, stores the prices to grant and shows the loading
 * frame, and Show plays the video. A completed Vungle view or an AdMob reward then grants the
 * prices and resets the shared ad timer. LoadingProgress blocks new requests from the call that
 * starts a load until Show.
 */
using Assets.Game.Core;
using Assets.Game.UI.Frames;
using Assets.GameIntegration.Access;
using GoogleMobileAds.Api;
using System;
using System.Collections.Generic;
using UnityEngine;
using Assets.Game.Quests;
using Assets.Game.Enums;


namespace Assets.Game.Tools
{
    public class RewardedVideo
    {
        private const int MaxLoadCount = 3;
        private const string VungleAppId = "YOUR_VUNGLE_APP_ID";
        private const string VunglePlacementId = "YOUR_VUNGLE_PLACEMENT_ID";
        private const string AdmobRewardedAdUnitId = "YOUR_ADMOB_REWARDED_AD_UNIT_ID";

        /// <summary>
        /// Static, so SDK setup and event subscription happen once per run.
        /// </summary>
        public static bool IsInited;
        public static DateTime LastViewTime;

        public bool LoadingProgress;

        private Price[] _rewardedPrices;
        private DateTime _beginLoadingTime;
        private RewardBasedVideoAd rewardBasedVideo;
        private bool _isGoogleVideoAdsLoaded;

        public void LoadNext(Price[] rewardedPrices)
        {
            // While a load is pending the call is ignored, keeping the earlier prices.
            if (LoadingProgress)
                return;

            _rewardedPrices = rewardedPrices;
            if (!IsInited)
            {
                AdmobAd.InitAdmob();

                Vungle.init(VungleAppId);
                // Removing before adding keeps the handler from being attached twice.
                Vungle.onAdFinishedEvent -= OnVungleCompleteRewardedVideo;
                Vungle.onAdFinishedEvent += OnVungleCompleteRewardedVideo;

                rewardBasedVideo = RewardBasedVideoAd.Instance;
                rewardBasedVideo.OnAdLoaded += RewardBasedVideo_OnAdLoaded;
                rewardBasedVideo.OnAdRewarded -= OnGoogleRewardedVideoShowed;
                rewardBasedVideo.OnAdRewarded += OnGoogleRewardedVideoShowed;
                IsInited = true;
            }

            // Start time of this load; Vungle counts as ready only 2 s after it.
            _beginLoadingTime = DateTime.Now;
            Vungle.loadAd(VunglePlacementId);
            // Reset before the new request so an older load isn't taken as this one.
            _isGoogleVideoAdsLoaded = false;
            AdRequest request = new AdRequest.Builder().Build();
            rewardBasedVideo.LoadAd(request, AdmobRewardedAdUnitId);
            LoadingProgress = true;
            FrameCanvasSystem.Instanse.LoadingVideoFrame.SetActive(true);
        }
        public void Show()
        {
            // Clears the pending flag so the next LoadNext can run, even if neither network has a
            // video.
            LoadingProgress = false;
            if (IsGoogleVideoLoaded)
                rewardBasedVideo.Show();
            else if (IsVungleVideoLoaded)
            {                
                Dictionary<string, object> options = new Dictionary<string, object>();
                // Asks Vungle for a rewarded play.
                options["incentivized"] = true;
                try
                {
                    // Vungle sound is turned off when the lowest game volume is below 0.5; a
                    // failure while setting it is ignored so the video still plays.
                    if (AudioAccess.GetMinVolume() < 0.5f)
                        Vungle.setSoundEnabled(false);
                    else
                        Vungle.setSoundEnabled(true);
                }
                catch { }

                Vungle.playAd(options, VunglePlacementId);
            }
        }

        public bool IsVideoLoaded
        {
            get { return IsVungleVideoLoaded || IsGoogleVideoLoaded; }
        }

        private bool IsGoogleVideoLoaded
        {
            get { return _isGoogleVideoAdsLoaded; }
        }

        private bool IsVungleVideoLoaded
        {
            // Not ready until 2000 ms after the load began, even if Vungle already has an ad.
            get { return (DateTime.Now - _beginLoadingTime).TotalMilliseconds > 2000 &&
                    Vungle.isAdvertAvailable(VunglePlacementId); }
        }

        /// <summary>
        /// Grants every price from the latest LoadNext and updates the shared ad time, so
        /// interstitials wait their full interval after a video.
        /// </summary>
        private void OnShowedVideo()
        {
            GamePrefs.UpdatePrevVideoShowTime();
            AdHelper.OnAdsShowed();             
            
            if (QuestPrefs.GetQuestsState() != null)
                QuestPrefs.GetQuestsState().OnVideoShowed();

            for (var i = 0; i < _rewardedPrices.Length; i++)
            {
                CurrencyTool.AppendCurrency(Affilation.ShowVideo, 
                    _rewardedPrices[i].Type, _rewardedPrices[i].Value, 0.5f, true);
            }

            LoseFrame.CheckNeedMoreHearts();            
        }

        private void RewardBasedVideo_OnAdLoaded(object sender, EventArgs e)
        {
            _isGoogleVideoAdsLoaded = true;
        }

        private void OnGoogleRewardedVideoShowed(object sender, Reward e)
        {
            OnShowedVideo();
        }

        private void OnVungleCompleteRewardedVideo(string placementId, AdFinishedEventArgs args)
        {            
            // Only a completed view pays out.
            if (args.IsCompletedView)
            {
                OnShowedVideo();
            }            
        }
    }
}
