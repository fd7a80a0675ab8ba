/*
 * Plays the game's rewarded video, interstitial, ads-off purchase and analytics paths through and
 * checks what they print and store. Each [Fact] passes a private scenario by name to Isolated.Run,
 * and each scenario runs inside Printed.Run. The Printed.Run callback gets an object whose
 * ToString gives the text printed so far, and the scenario steps a Player through clicks, keys and
 * waits. Outcomes are read from the Player's screen, GamePrefs, CurrencyTool and lines tagged
 * [GoogleMobileAds] or [Firebase]. PlayedLevels and LoseLevel21 build the lost level 21 that two
 * scenarios start from.
 */
using System;
using System.Text.RegularExpressions;
using Assets.Game.Enums;
using Assets.Game.Quests;
using Assets.Game.Quests.Controls;
using Assets.Game.Tools;
using Assets.Game.UI.Frames;
using CodeStage.AntiCheat.ObscuredTypes;
using Example;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    public class AdTests
    {
        /// <summary>The first levels played with three stars, as the game stores a player's progress.</summary>
        internal static void PlayedLevels(int count)
        {
            var levels = GamePrefs.GetLevels();
            // Only indices below count change, and entries past them keep their stored value; a
            // count beyond the stored length makes the indexing throw.
            for (int i = 0; i < count; i++) levels[i] = 3;
            GamePrefs.SetLevels(levels);
        }

        /// <summary>From the menu, level 21 lost as the game's own end of a level does it (issue 8 plays it out).</summary>
        internal static void LoseLevel21(Player player)
        {
            // With the first twenty marked played, the level PlayButton then starts is the one
            // AnalyticsEvents expects reported as level 20.
            PlayedLevels(20);
            player.Do("click SplashFrame/PlayButton", "click LevelsFrame/PlayButton");
            // Ends the running game at once as a loss; after half a second LoseFrame must be the
            // screen.
            BallContainer.Instanse.EndGame(true);
            player.Wait(0.5f);
            Assert.Equal("screen: LoseFrame", player.Screen);
        }

        [Fact]
        public void RewardedVideoCreditsItsRewardAfterTheLoadingScreen()
        {
            Isolated.Run(typeof(AdTests), nameof(VideoForSapphiresThenForAHeart));
        }

        private static void VideoForSapphiresThenForAHeart()
        {
            Printed.Run(printed =>
            {
                var player = Player.AtLevelMap();
                // The video quest never comes by itself (its next time is never); an active one as
                // the game saves it.
                QuestPrefs.GetQuestsState().ShowVideoQuest.CreateNew();
                player.Do("click LevelsFrame/MenuButton", "click SplashFrame/QuestsButton");
                // The tap alone, without the frames the click command runs after it.
                VideoQuestItem().ExecuteButton.onClick.Invoke();
                // Straight after the tap, the loading frame is up, input is blocked and no video
                // has played yet; the video comes only after the wait below.
                Assert.True(FrameCanvasSystem.Instanse.LoadingVideoFrame.activeSelf);
                Assert.True(FrameCanvasSystem.IsBlocked);
                Assert.DoesNotContain("rewarded video", printed.ToString());
                player.Wait(0.5f);
                Assert.Contains("[GoogleMobileAds] rewarded video", printed.ToString());
                Assert.False(FrameCanvasSystem.Instanse.LoadingVideoFrame.activeSelf);
                // The reward lands only after the loading screen: the Sapphire balance reads 15
                // once the wait is over.
                Assert.Equal(15f, CurrencyTool.Currency.GetValue(CurrencyType.Sapphire));
                Assert.True(VideoQuestItem().CompleteButton.gameObject.activeSelf);

                player.Do("click QuestsFrame/BackButton");
                LoseLevel21(player);
                // The loss leaves three hearts, and the heart video makes it four; the printed
                // text then holds two rewarded videos, the quest's and this one.
                Assert.Equal(3, GamePrefs.GetCurrentHearts());
                player.Do("click LoseFrame/FreeHeartButton");
                Assert.Equal(2, Regex.Matches(printed.ToString(), "rewarded video").Count);
                Assert.Equal(4, GamePrefs.GetCurrentHearts());
                Assert.False(Session.Find("LoseFrame/FreeHeartButton").gameObject.activeSelf);
                player.NoErrors();
            });
        }

        private static QuestItem VideoQuestItem()
        {
            // Looked up afresh by its title on every call; Array.Find gives null when no QuestItem
            // has that title, and the caller's next member access then throws.
            return Array.Find(FrameCanvasSystem.Instanse.GetComponentsInChildren<QuestItem>(), q => q.QuestTitle.text == "Watch a video");
        }

        [Fact]
        public void TapOnTheVideoLoadingScreenCancelsItAndASecondRequestIsIgnored()
        {
            Isolated.Run(typeof(AdTests), nameof(CancelTheVideo));
        }

        private static void CancelTheVideo()
        {
            Printed.Run(printed =>
            {
                var player = Player.AtLevelMap();
                // Hearts lost past the first page, the last one starting the refill timer.
                GamePrefs.SelectedLevel = 20;
                for (int i = 0; i < 4; i++) GamePrefs.RemoveHeart();
                // With no hearts left (the count of 0 checked below), PlayButton opens
                // HeartsLossFrame instead of the game.
                player.Do("click LevelsFrame/PlayButton");
                Assert.Equal("screen: HeartsLossFrame", player.Screen);

                var freeHeart = Session.Find("HeartsLossFrame/FreeHeartButton").GetComponent<Button>();
                freeHeart.onClick.Invoke();
                // This second tap comes while the first request is loading and must start nothing.
                freeHeart.onClick.Invoke();
                // The press at (240, 427) is held 0.2 s, then released, then 0.3 s more pass. That
                // is 0.5 s in all, the span after which the first scenario's video had played, so
                // no video now means the tap cancelled it.
                Input.SetMouse(new Vector3(240, 427, 0), true);
                player.Wait(0.2f);
                Input.SetMouse(new Vector3(240, 427, 0), false);
                player.Wait(0.3f);
                Assert.False(FrameCanvasSystem.Instanse.LoadingVideoFrame.activeSelf);
                Assert.False(FrameCanvasSystem.IsBlocked);
                Assert.DoesNotContain("rewarded video", printed.ToString());
                Assert.Equal(0, GamePrefs.GetCurrentHearts());
                Assert.Equal("screen: HeartsLossFrame", player.Screen);

                // A full click, with no tap to cancel it, plays one video, gives one heart and
                // returns to SplashFrame.
                player.Do("click HeartsLossFrame/FreeHeartButton");
                Assert.Single(Regex.Matches(printed.ToString(), "rewarded video"));
                Assert.Equal(1, GamePrefs.GetCurrentHearts());
                Assert.Equal("screen: SplashFrame", player.Screen);
                player.NoErrors();
            });
        }

        [Fact]
        public void InterstitialShowsAtALevelStartOncePerIntervalAndNeverWithAdsDisabled()
        {
            Isolated.Run(typeof(AdTests), nameof(InterstitialOncePerInterval));
            Isolated.Run(typeof(AdTests), nameof(NoInterstitialWithAdsDisabled));
        }

        private static void InterstitialOncePerInterval()
        {
            Printed.Run(printed =>
            {
                // PrevAdsShowTime is set ten minutes back, in DateTime ticks, so the interval has
                // already passed when the level first starts.
                ObscuredPrefs.SetLong("PrevAdsShowTime", DateTime.Now.AddMinutes(-10).Ticks);
                var player = Player.AtLevelMap();
                player.Do("click LevelsFrame/PlayButton");
                Assert.Single(Regex.Matches(printed.ToString(), @"\[GoogleMobileAds\] interstitial \S+ shown"));
                Assert.True((DateTime.Now - GamePrefs.GetPrevAdsShowTime()).TotalSeconds < 5);

                // The same level again, resumed from the map, within the interval.
                player.Do("key Escape", "click SplashFrame/PlayButton", "click LevelsFrame/PlayButton");
                Assert.Equal("screen: GameFrame", player.Screen);
                // There is still a single match of "interstitial" in all the printed text, so the
                // second start, within the interval since the stored time, showed none.
                Assert.Single(Regex.Matches(printed.ToString(), "interstitial"));
                player.NoErrors();
            });
        }

        private static void NoInterstitialWithAdsDisabled()
        {
            Printed.Run(printed =>
            {
                PurchaseHelper.OpenStore();
                PurchaseHelper.Purchase(PurchaseType.disableads);
                // LocalStore answered the Purchase as unpaid at once; this call reports the
                // payment to the listener that Purchase kept, and only then is the ads purchase
                // paid.
                LocalStore.CompletePurchase("disableads");
                // The time is the same ten-minute-old one as in the scenario above, so only the
                // purchase can account for the missing interstitial.
                ObscuredPrefs.SetLong("PrevAdsShowTime", DateTime.Now.AddMinutes(-10).Ticks);
                var player = Player.AtLevelMap();
                player.Do("click LevelsFrame/PlayButton");
                Assert.Equal("screen: GameFrame", player.Screen);
                Assert.DoesNotContain("interstitial", printed.ToString());
                player.NoErrors();
            });
        }

        [Fact]
        public void AnalyticsEventsReachFirebaseWithTheirParameters()
        {
            Isolated.Run(typeof(AdTests), nameof(AnalyticsEvents));
        }

        private static void AnalyticsEvents()
        {
            Printed.Run(printed =>
            {
                var player = Player.AtLevelMap();
                player.Do("click LevelsFrame/MenuButton");
                LoseLevel21(player);
                player.Do("click LoseFrame/FreeHeartButton");
                // The shop's first refresh is free; the second costs coins.
                CurrencyTool.Currency.SetValue(CurrencyType.Coins, 10000);
                player.Do("click LoseFrame/MenuButton", "click SplashFrame/PokemonShopButton",
                    "click ShopPokemonFrame/RefreshButton", "click ShopPokemonFrame/RefreshAction/ForceActionButton",
                    "click ShopPokemonFrame/RefreshButton", "click ShopPokemonFrame/RefreshAction/ForceActionButton");
                // "A logged error " plus 100 x's makes 115 characters; the checks below expect it
                // back split, with msg_0 starting with the text and msg_1 continuing with x's.
                Debug.LogError("A logged error " + new string('x', 100));

                string events = printed.ToString();
                // Each line only needs to appear somewhere in the text; their order is not
                // checked, and the spend line leaves its value open.
                foreach (var line in new[]
                {
                    "[Firebase] screen PolicyFrame",
                    "[Firebase] event policy_accepted",
                    "[Firebase] event tutorial_opened",
                    "[Firebase] event tutorial_showed",
                    "[Firebase] screen LevelsFrame",
                    "[Firebase] screen GameFrame",
                    "[Firebase] event level_start level_name=20 level=20",
                    "[Firebase] screen LoseFrame",
                    "[Firebase] event level_end level_name=20 level=20 success=0",
                    "[Firebase] event earn_virtual_currency affiliation=ShowVideo level=20 virtual_currency_name=Hearts value=1",
                    "[Firebase] screen ShopPokemonFrame",
                    "[Firebase] event spend_virtual_currency level=20 item_name=ForceAction virtual_currency_name=Coins value=",
                    "[Firebase] event exception_handle level=20 msg_0=A logged error xxx",
                })
                    Assert.Contains(line, events);
                Assert.Matches(@"exception_handle .* msg_1=x+", events);
            });
        }
    }
}
