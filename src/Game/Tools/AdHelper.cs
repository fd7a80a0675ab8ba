/*
 * Static hub for interstitial ads and the shared rewarded video. Init registers the providers
 * once, unless ads are disabled. RetriveAds, fed the current time, reloads them at most every 50 s
 * and not within 120 s of the last ad. ShowInterstetial shows the first loaded provider, but only
 * 180 s or more after the last ad; the last-show time is kept in GamePrefs and is also updated by
 * rewarded videos through OnAdsShowed.
 */
using System;
using System.Collections.Generic;
using Assets.Game.Core;
using Assets.Game.UI.Frames;
using UnityEngine;
using Assets.GameIntegration.Access;

namespace Assets.Game.Tools
{
    

    public static class AdHelper
    {
        private const int ShowTimeSeconds = 180;

        private static List<AdBase> _ads = new List<AdBase>();
        public static RewardedVideo VideoAd = new RewardedVideo();

        private static DateTime _prevShowed;
        private static DateTime _prevResolveDateTime;

        public static void Init()
        {            
            _prevShowed = GamePrefs.GetPrevAdsShowTime();
            // The last-show time is read even when ads are disabled.
            if (GamePrefs.IsDisabledAds)
                return;

            // Keeps providers from being added twice when Init runs again.
            if (_ads.Count == 0)
            {
                
                _ads.Add(new AdmobAd());
                for (var i = 0; i < _ads.Count; i++)
                {
                    _ads[i].Init();
                }

                _prevResolveDateTime = DateTime.Now;
            }
        }

        public static void RetriveAds(DateTime now)
        {
            if (_ads.Count > 0)
            {
                if ((now - _prevShowed).TotalSeconds < 120)
                    return;

                if ((now - _prevResolveDateTime).TotalSeconds < 50)
                    return;

                // Providers are tried in order; the first one already loaded stops the loop, so
                // later ones are not requested.
                for (var i = 0; i < _ads.Count; i++)
                {
                    if (_ads[i].IsLoaded())
                        break;

                    _ads[i].RetriveAds();
                }

                // Stamped even when nothing was requested.
                _prevResolveDateTime = now;
            }
        }

        public static void OnAdsShowed()
        {
            GamePrefs.UpdatePrevAdsShowTime();
            _prevShowed = GamePrefs.GetPrevAdsShowTime();
        }

        public static bool ShowInterstetial()
        {
            if (GamePrefs.IsDisabledAds)
                return false;

            if ((DateTime.Now - _prevShowed).TotalSeconds < ShowTimeSeconds)
                return false;

            for (var i = 0; i < _ads.Count; i++)
            {
                if (_ads[i].ShowNext())
                {
                    OnAdsShowed();
                    
                    return true;
                }
            }

            return false;
        }

        public static void LoadRewardedVideo(params Price[] rewardedPrices)
        {
            VideoAd.LoadNext(rewardedPrices);
        }
    }
}
