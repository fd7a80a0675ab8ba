using System;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using CodeStage.AntiCheat.ObscuredTypes;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Hearts: with none left the out-of-hearts screen waits for the refill; then the heart rules.
    /// </summary>
    public class HeartTests
    {
        [Fact]
        public void WithNoHeartsTheScreenWaitsForTheRefill()
        {
            Isolated.Run(typeof(HeartTests), nameof(WaitWithNoHearts));
        }

        private static void WaitWithNoHearts()
        {
            var player = Player.AtLevelMap();
            FirstPagePlayed();
            // The last heart was lost a refill time ago but for 3 seconds.
            NoHearts(DateTime.Now.AddSeconds(3 - 2100));
            player.Do("click LevelsFrame/MenuButton", "click SplashFrame/PlayButton", "click LevelsFrame/PlayButton");
            Assert.Equal("screen: HeartsLossFrame", player.Screen);
            Assert.Contains("TimeText: 00:00:0", player.Output.ToString());

            // The refill time comes: all hearts, back to the menu.
            player.Wait(3);
            Assert.Equal("screen: SplashFrame", player.Screen);
            Assert.Equal(4, GamePrefs.GetCurrentHearts());
            player.NoErrors();
        }

        /// <summary>Levels 1 to 16 won with a star each, so the map opens on the second page.</summary>
        private static void FirstPagePlayed()
        {
            var levels = GamePrefs.GetLevels();
            for (int i = 0; i < 16; i++) levels[i] = 1;
            GamePrefs.SetLevels(levels);
        }

        /// <summary>No hearts left, the last one lost at the given time, as RemoveHeart stores it.</summary>
        private static void NoHearts(DateTime lost)
        {
            CurrencyTool.Currency.SetValue(CurrencyType.Hearts, 0);
            ObscuredPrefs.SetLong("HeartsLossTime", lost.Ticks);
        }

        [Fact]
        public void HeartRules()
        {
            Isolated.Run(typeof(HeartTests), nameof(Rules));
        }

        private static void Rules()
        {
            Assert.Equal(4, GamePrefs.GetCurrentHearts());

            // The first page never costs a heart.
            GamePrefs.SelectedLevel = 15;
            GamePrefs.RemoveHeart();
            Assert.Equal(4, GamePrefs.GetCurrentHearts());

            // Past it each loss costs one; only losing the last starts the refill time.
            GamePrefs.SelectedLevel = 16;
            for (int i = 0; i < 3; i++) GamePrefs.RemoveHeart();
            Assert.False(ObscuredPrefs.HasKey("HeartsLossTime"));
            DateTime lost = DateTime.Now;
            GamePrefs.RemoveHeart();
            GamePrefs.RemoveHeart();
            Assert.Equal(0, GamePrefs.GetCurrentHearts());
            // The refill comes 35 minutes after the last heart went, 5 minutes sooner per Restore level.
            Assert.InRange((GamePrefs.GetTimeToHealthUp() - lost).TotalSeconds, 2100, 2101);
            PokemonTool.UpgradeLevel.SetValue(PokemonType.Restore, 2);
            Assert.InRange((GamePrefs.GetTimeToHealthUp() - lost).TotalSeconds, 1500, 1501);

            // Hearts are added up to the maximum, one more per Hearts level.
            for (int i = 0; i < 6; i++) GamePrefs.AppendHeart();
            Assert.Equal(4, GamePrefs.GetCurrentHearts());
            PokemonTool.UpgradeLevel.SetValue(PokemonType.Hearts, 1);
            GamePrefs.AppendHeart();
            GamePrefs.AppendHeart();
            Assert.Equal(5, GamePrefs.GetCurrentHearts());
        }
    }
}
