using System;
using System.Linq;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The level map's chests: the stars chest, and the page's hidden creature or page chest.
    /// </summary>
    public class ChestTests
    {
        [Fact]
        public void TheStarsChestOpensAtItsStarsAndTheNextOneIsSet()
        {
            Isolated.Run(typeof(ChestTests), nameof(OpenTheStarsChest));
        }

        private static void OpenTheStarsChest()
        {
            var player = Player.AtLevelMap();
            EndTheStarsChestsLock();
            player.Do("click LevelsFrame/MenuButton", "click SplashFrame/PlayButton");
            Assert.Contains("StarsText: 0 / 15", player.Output.ToString());
            player.Do("click LevelsFrame/StarsChest");
            Assert.Contains("StarsCount: 0 / 15", string.Join("\n", player.Session.Describe(false)));
            player.Do("press 10 10", "release 10 10");
            Assert.DoesNotContain("popup CollectStarsForOpenFrame", string.Join("\n", player.Session.Describe(false)));

            // Fifteen stars won since: the count runs up to the chest's need, and a tap opens it.
            SetLevels(5, 3);
            player.Do("click LevelsFrame/MenuButton", "click SplashFrame/PlayButton", "wait 1.5", "click LevelsFrame/StarsChest");
            Assert.Contains("popup OpenChestFrame", string.Join("\n", player.Session.Describe(false)));
            player.Do("press 10 10", "release 10 10", "press 10 10", "release 10 10", "press 10 10", "release 10 10", "wait 1.5");
            Assert.True(CurrencyTool.Currency.GetValue(CurrencyType.Coins) > 100);
            Assert.True(Enum.GetValues(typeof(PokemonType)).Cast<PokemonType>().Sum(type => PokemonTool.Puzzles.GetValue(type)) > 0);

            // The next chest waits three hours.
            Assert.Equal(1, PokemonTool.StarsChest.GetValue().Index);
            Assert.Contains("TimeText: 03:00:00", player.Output.ToString());
            player.NoErrors();
        }

        [Fact]
        public void AStarsChestWithMoreStarsThanItNeedsOpensOnTheNextVisit()
        {
            Isolated.Run(typeof(ChestTests), nameof(VisitAFullStarsChest));
        }

        private static void VisitAFullStarsChest()
        {
            var player = Player.AtLevelMap();
            EndTheStarsChestsLock();
            player.Do("click LevelsFrame/MenuButton", "click SplashFrame/PlayButton");
            // Eighteen stars won since, for a chest of 15: the count runs up to 15, and the next
            // visit finds it full.
            SetLevels(6, 3);
            player.Do("click LevelsFrame/MenuButton", "click SplashFrame/PlayButton", "wait 1.5");
            Assert.DoesNotContain("popup OpenChestFrame", string.Join("\n", player.Session.Describe(false)));
            player.Do("click LevelsFrame/MenuButton", "click SplashFrame/PlayButton");
            Assert.Contains("popup OpenChestFrame", string.Join("\n", player.Session.Describe(false)));
            player.NoErrors();
        }

        [Fact]
        public void StarsWonOnThePageFindItsHiddenCreature()
        {
            Isolated.Run(typeof(ChestTests), nameof(FindTheCreature));
        }

        private static void FindTheCreature()
        {
            // 24 of the 25 stars that find the first page's creature, before the start, so the
            // creatures of levels 1, 4 and 8 are found (and their popups gone) by the win below.
            SetLevels(8, 3);
            var player = Player.AtLevelMap();
            Assert.Contains("StarsCountText: 24 / 25", player.Output.ToString());
            player.Do("click LevelsFrame/HiddenPokemon/HiddenPokemonButton");
            Assert.Contains("StarsCount: 24 / 25", string.Join("\n", player.Session.Describe(false)));
            player.Do("press 10 10", "release 10 10");

            // Level 9 won with three stars (as the game's own end makes it; playing it out is
            // issue 8's part); the stars fly from its tile to the creature.
            player.Do("click LevelsFrame/PlayButton");
            BallContainer.Instanse.PointBar.SetScore(BallContainer.Instanse.PointBar.GetMaxScore());
            BallContainer.Instanse.EndGame(false);
            player.Wait(2);
            player.Do("click WinFrame/LevelsButton", "wait 3");
            Assert.Contains("StarsCountText: 25 / 25", player.Output.ToString());
            Assert.Contains("PokemonNameText: Ball Switcher", string.Join("\n", player.Session.Describe(false)));
            Assert.Equal(0, PokemonTool.UpgradeLevel.GetValue(PokemonType.BallSwitcher));
            player.NoErrors();
        }

        [Fact]
        public void APageWithoutACreatureHasAChestThatOpensAtItsStars()
        {
            Isolated.Run(typeof(ChestTests), nameof(OpenThePageChest));
        }

        private static void OpenThePageChest()
        {
            var player = Player.AtLevelMap();
            // Page 11 has no creature: its chest needs 41 stars and has 39.
            SetLevels(173, 3);
            player.Do("click LevelsFrame/MenuButton", "click SplashFrame/PlayButton");
            Assert.Contains("StarsCountText: 39 / 41", player.Output.ToString());
            player.Do("click LevelsFrame/HiddenPokemon/ChestBtn");
            Assert.Contains("not clickable: LevelsFrame/HiddenPokemon/ChestBtn", player.Output.ToString());

            SetLevels(174, 3);
            player.Do("click LevelsFrame/MenuButton", "click SplashFrame/PlayButton", "click LevelsFrame/HiddenPokemon/ChestBtn");
            Assert.Contains("popup OpenChestFrame", string.Join("\n", player.Session.Describe(false)));
            player.Do("press 10 10", "release 10 10", "press 10 10", "release 10 10", "press 10 10", "release 10 10", "wait 1.5");
            Assert.True(CurrencyTool.Currency.GetValue(CurrencyType.Coins) > 100);
            Assert.Equal(2, PokemonTool.GetPageState(11));
            player.Do("press 10 10", "release 10 10", "click LevelsFrame/MenuButton", "click SplashFrame/PlayButton", "click LevelsFrame/HiddenPokemon/ChestBtn");
            Assert.Equal(2, player.Output.ToString().Split("not clickable: LevelsFrame/HiddenPokemon/ChestBtn").Length - 1);
            player.NoErrors();
        }

        /// <summary>The first chest's lock, half an hour from the first start, is over.</summary>
        private static void EndTheStarsChestsLock()
        {
            var chest = PokemonTool.StarsChest.GetValue();
            chest.LockedTime = DateTime.Now.AddSeconds(-1);
            PokemonTool.StarsChest.Submit();
        }

        /// <summary>The first levels won with the given stars, as the game stores them.</summary>
        private static void SetLevels(int count, byte stars)
        {
            var levels = GamePrefs.GetLevels();
            for (int i = 0; i < count; i++) levels[i] = stars;
            GamePrefs.SetLevels(levels);
        }
    }
}
