using System;
using Assets.Game.Enums;
using Assets.Game.Quests;
using Assets.Game.Tools;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The daily gift: its button's countdown, the schedule when tapped early, the gift chest when
    /// ready, and the waits between gifts.
    /// </summary>
    public class GiftTests
    {
        [Fact]
        public void TheGiftButtonShowsTheScheduleEarlyAndOpensTheGiftChestWhenReady()
        {
            Isolated.Run(typeof(GiftTests), nameof(TakeTheGift));
        }

        private static void TakeTheGift()
        {
            var player = Player.AtLevelMap();
            player.Do("click LevelsFrame/MenuButton");
            Assert.Contains("TimeText: 00:14:5", player.Output.ToString());

            player.Do("click SplashFrame/GiftButton");
            var screen = string.Join("\n", player.Session.Describe(false));
            Assert.Contains("popup GiftsFrame", screen);
            Assert.Contains("FirstGiftText: 00:15:00", screen);
            Assert.Contains("SecondGiftText: 00:30:00", screen);
            Assert.Contains("ThirdGiftText: 01:00:00", screen);
            player.Do("key Escape");
            Assert.DoesNotContain("popup GiftsFrame", string.Join("\n", player.Session.Describe(false)));

            // The first gift was due a minute ago.
            ObscuredPrefs.SetLong("GiftTime", DateTime.Now.AddMinutes(-16).Ticks);
            player.Do("wait 1", "click SplashFrame/GiftButton");
            Assert.Contains("popup OpenChestFrame", string.Join("\n", player.Session.Describe(false)));
            // Each tap stops a card, which credits its reward.
            player.Do("press 10 10", "release 10 10", "press 10 10", "release 10 10", "press 10 10", "release 10 10", "wait 1.5");
            Assert.True(CurrencyTool.Currency.GetValue(CurrencyType.Coins) >= 100 + 500);
            Assert.True(CurrencyTool.Currency.GetValue(CurrencyType.Sapphire) > 10);
            Assert.Equal(1, QuestPrefs.GetNextGiftDay());
            player.Do("press 10 10", "release 10 10");
            Assert.DoesNotContain("popup OpenChestFrame", string.Join("\n", player.Session.Describe(false)));
            // The button counts down to the second gift, half an hour away.
            Assert.Contains("TimeText: 00:29:5", string.Join("\n", player.Session.Describe(false)));
            player.NoErrors();
        }

        [Fact]
        public void OnTheLastGiftDayTheMenuCountsDownItsLongWait()
        {
            Isolated.Run(typeof(GiftTests), nameof(LastGiftDay));
        }

        private static void LastGiftDay()
        {
            var player = Player.AtLevelMap();
            // The third gift was taken seconds ago: the fourth is six hours away.
            ObscuredPrefs.SetInt("GiftDay", 3);
            ObscuredPrefs.SetLong("GiftTime", DateTime.Now.AddSeconds(-5).Ticks);
            player.Do("click LevelsFrame/MenuButton");
            Assert.Contains("TimeText: 05:59:5", player.Output.ToString());
            Assert.Equal(3, QuestPrefs.GetNextGiftDay());
            player.NoErrors();
        }

        [Fact]
        public void GiftRules()
        {
            Isolated.Run(typeof(GiftTests), nameof(Rules));
        }

        private static void Rules()
        {
            // The clock starts at the first start; the waits grow by gift day: 15 and 30 minutes,
            // 1 and 6 hours, then the chain starts over.
            DateTime last = QuestPrefs.GetLastGiftTime();
            Assert.True(QuestPrefs.IsGiftNotReady());
            Assert.Equal(last.AddMinutes(15), QuestPrefs.GetTimeToGetGift());
            var waits = new[] { 30, 60, 360, 15 };
            foreach (var wait in waits)
            {
                QuestPrefs.OnGiftGet();
                last = QuestPrefs.GetLastGiftTime();
                Assert.Equal(last.AddMinutes(wait), QuestPrefs.GetTimeToGetGift());
            }
            Assert.Equal(0, QuestPrefs.GetNextGiftDay());

            // The GiftSpeed creature takes 10% off, 10 more per level.
            PokemonTool.UpgradeLevel.SetValue(PokemonType.GiftSpeed, 1);
            Assert.Equal(last.AddMinutes(12), QuestPrefs.GetTimeToGetGift());
            ObscuredPrefs.SetLong("GiftTime", DateTime.Now.AddMinutes(-13).Ticks);
            Assert.False(QuestPrefs.IsGiftNotReady());

            // A gift taken on an earlier day: the chain starts over and the hearts are refilled.
            QuestPrefs.OnGiftGet();
            QuestPrefs.OnGiftGet();
            CurrencyTool.Currency.SetValue(CurrencyType.Hearts, 1);
            ObscuredPrefs.SetLong("GiftTime", DateTime.Now.AddDays(-1).Ticks);
            Assert.Equal(0, QuestPrefs.GetNextGiftDay());
            Assert.Equal(GamePrefs.GetMaxHearts(), GamePrefs.GetCurrentHearts());
            Assert.True(QuestPrefs.IsGiftNotReady());
        }
    }
}
