/*
 * Drives the creature screens and skill tables through a scripted player. Each fact hands the name
 * of a private static body to Isolated.Run. Most bodies open the level map and write creature and
 * currency values straight into the PokemonTool and CurrencyTool stores. They then click through
 * the frames and check both the printed screen text and the stores. Values are written after
 * leaving the level map and before the collection opens, so the screen shows them from its first
 * draw. The last body calls PokemonTool's skill and token lookups directly, with no screens.
 */
using System;
using System.Linq;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Frames;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using Example;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The creatures from the start: the collection, the upgrade screen and what an upgrade changes
    /// in play; then the skill values the game reads per level.
    /// </summary>
    public class CreatureTests
    {
        [Fact]
        public void CollectionShowsFoundCreaturesAndSilhouettesForTheRest()
        {
            Isolated.Run(typeof(CreatureTests), nameof(OpenCollection));
        }

        private static void OpenCollection()
        {
            var player = Player.AtLevelMap();
            player.Do("click LevelsFrame/MenuButton");
            // Two creatures found, as the game stores them.
            PokemonTool.UpgradeLevel.SetValue(PokemonType.BallSwitcher, 1);
            PokemonTool.Puzzles.SetValue(PokemonType.BallSwitcher, 3);
            PokemonTool.UpgradeLevel.SetValue(PokemonType.Hearts, 0);

            player.Do("click SplashFrame/PokemonButton");
            Assert.Equal("screen: PokeballsFrame", player.Screen);
            string shown = player.Output.ToString();
            Assert.Contains("NameText: Ball Switcher", shown);
            Assert.Contains("DescriptionText: Swap the ball you are about to shoot", shown);
            // BallSwitcher at level 1 shows 5 now and 7 next; at level 0 it shows 3 and 5.
            Assert.Contains("CurrentNextText: Now: 5 Next: 7", shown);
            Assert.Contains("CountText: 3 / 50", shown);
            Assert.Contains("NameText: Hearts", shown);
            // The 27 is the card total checked below: 2 found cards plus 25 silhouettes.
            Assert.Contains("FoundedPokemonsText: Found 2 of 27", shown);
            var cards = Session.Find("PokeballsFrame/Cards");
            // Only active cards are counted, since found and not-found controls both exist under
            // Cards.
            Assert.Equal(2, cards.GetComponentsInChildren<PokemonControl>().Count(c => c.gameObject.activeSelf));
            Assert.Equal(25, cards.GetComponentsInChildren<PokemonNotFoundedControl>().Count(c => c.gameObject.activeSelf));
            player.NoErrors();
        }

        [Fact]
        public void UpgradeSpendsATokenOrSapphiresAndTheSkillShowsInPlay()
        {
            Isolated.Run(typeof(CreatureTests), nameof(UpgradeAndPlay));
        }

        private static void UpgradeAndPlay()
        {
            var player = Player.AtLevelMap();
            player.Do("click LevelsFrame/MenuButton");
            // Level 0 with 12 puzzles and 600 sapphires is enough for one token upgrade and then
            // one Force.
            PokemonTool.UpgradeLevel.SetValue(PokemonType.BallSwitcher, 0);
            PokemonTool.Puzzles.SetValue(PokemonType.BallSwitcher, 12);
            CurrencyTool.Currency.SetValue(CurrencyType.Sapphire, 600);

            player.Do("click SplashFrame/PokemonButton", "click PokeballsFrame/Cards/Pokemon0");
            Assert.Equal("screen: CurrentPokemonFrame", player.Screen);
            Assert.Contains("CurrentNextText: Now: 3 Next: 5", player.Output.ToString());

            // Puzzles complete: the token upgrade spends one Rune0 and the level's puzzles.
            player.Do("click CurrentPokemonFrame/UpgradeButton");
            // The stores are read only after the wait, so the upgrade has time to finish first;
            // Force below is given 4 seconds.
            player.Wait(1.2f);
            Assert.Equal(1, PokemonTool.UpgradeLevel.GetValue(PokemonType.BallSwitcher));
            Assert.Equal(1f, CurrencyTool.Currency.GetValue(CurrencyType.Rune0));
            // 12 puzzles drop to 2, so the step from level 0 to 1 costs 10 puzzles.
            Assert.Equal(2, PokemonTool.Puzzles.GetValue(PokemonType.BallSwitcher));
            Assert.Contains("CurrentNextText: Now: 5 Next: 7", player.Output.ToString());

            // Puzzles short: the token upgrade is not offered, Force spends sapphires.
            player.Do("click CurrentPokemonFrame/UpgradeButton");
            // With 2 puzzles left, the token button refuses the click, and only Force can raise
            // the level.
            Assert.Contains("not clickable: CurrentPokemonFrame/UpgradeButton", player.Output.ToString());
            player.Do("click CurrentPokemonFrame/ForceButton");
            player.Wait(4f);
            Assert.Equal(2, PokemonTool.UpgradeLevel.GetValue(PokemonType.BallSwitcher));
            // 600 minus 500 leaves 100: Force from level 1 to 2 costs 500, the same price the next
            // test shows as Required. It also clears the remaining puzzles.
            Assert.Equal(100f, CurrencyTool.Currency.GetValue(CurrencyType.Sapphire));
            Assert.Equal(0, PokemonTool.Puzzles.GetValue(PokemonType.BallSwitcher));
            Assert.Contains("CurrentNextText: Now: 7 Next: 9", player.Output.ToString());

            // In play, the launcher offers as many swaps as the skill now gives.
            player.Do("click CurrentPokemonFrame/BackButton", "click PokeballsFrame/MenuButton",
                "click SplashFrame/PlayButton", "click LevelsFrame/PlayButton");
            Assert.Equal("screen: GameFrame", player.Screen);
            // The launcher's 7 swaps match the level-2 "Now: 7" shown on the upgrade screen.
            Assert.Contains("SwitchCountText: 7", player.Output.ToString());
            player.NoErrors();
        }

        [Fact]
        public void ForceWithTooFewSapphiresOffersTheShopAtSapphires()
        {
            Isolated.Run(typeof(CreatureTests), nameof(ForceWithTooFewSapphires));
        }

        private static void ForceWithTooFewSapphires()
        {
            var player = Player.AtLevelMap();
            player.Do("click LevelsFrame/MenuButton");
            // No sapphires are set here, so the balance stays at the starting 10, short of the 500
            // that Force needs at level 1.
            PokemonTool.UpgradeLevel.SetValue(PokemonType.BallSwitcher, 1);

            player.Do("click SplashFrame/PokemonButton", "click PokeballsFrame/Cards/Pokemon0", "click CurrentPokemonFrame/ForceButton");
            string shown = player.Output.ToString();
            Assert.Contains("popup NotEnoughtFrame", shown);
            Assert.Contains("RequiredText: Required: 500", shown);
            // The popup's Available line shows the same 10 that the store still holds after the
            // refusal.
            Assert.Contains("AvailableText: Available: 10", shown);
            Assert.Equal(1, PokemonTool.UpgradeLevel.GetValue(PokemonType.BallSwitcher));
            Assert.Equal(10f, CurrencyTool.Currency.GetValue(CurrencyType.Sapphire));

            player.Do("click NotEnoughtFrame/BuyButton");
            Assert.Equal("screen: ShopPokemonFrame", player.Screen);
            // Buying closes the popup as well as switching screens.
            Assert.False(Session.Find("Popups/NotEnoughtFrame").gameObject.activeSelf);
            var shop = ShopPokemonFrame.Instance;
            // The shop opens scrolled to its sapphire section: the content's y is the negative of
            // that section's y, which brings the section to the top.
            Assert.Equal(-shop.CristallsContent.anchoredPosition.y, shop.Content.anchoredPosition.y);
            player.NoErrors();
        }

        [Fact]
        public void SkillValuesAndTokensFollowTheLevel()
        {
            Isolated.Run(typeof(CreatureTests), nameof(SkillValues));
        }

        private static void SkillValues()
        {
            // Not found (-1), found (0), and the top level (4).
            Assert.Equal(new[] { 0, 3, 11 }, Values(PokemonType.BallSwitcher));
            Assert.Equal(new[] { 1, 1, 5 }, Values(PokemonType.FireBoom));
            Assert.Equal(new[] { 4, 4, 8 }, Values(PokemonType.Hearts));
            Assert.Equal(new[] { 10, 10, 30 }, Values(PokemonType.LaserAim));
            // Helper, Quests and Restore give lower values at higher levels, for example Quests
            // goes from 10800 to 3600.
            Assert.Equal(new[] { 15, 15, 3 }, Values(PokemonType.Helper));
            Assert.Equal(new[] { 10800, 10800, 3600 }, Values(PokemonType.Quests));
            Assert.Equal(new[] { 2100, 2100, 900 }, Values(PokemonType.Restore));
            // Level50 gives 0 at every level, which fits a trophy with nothing to upgrade.
            Assert.Equal(new[] { 0, 0, 0 }, Values(PokemonType.Level50));
            // PokemonType.None has no skill and throws instead of giving a default value.
            Assert.Throws<NotSupportedException>(() => PokemonTool.GetSkillValue(PokemonType.None, 0));

            // The token of a level is the currency of that index: level 1 is Rune0, and the levels
            // beyond the top keep Rune3.
            Assert.Equal(CurrencyType.Rune0, PokemonTool.GetTokenType(PokemonType.BallSwitcher, 1));
            Assert.Equal(CurrencyType.Rune3, PokemonTool.GetTokenType(PokemonType.BallSwitcher, 4));
            // Level 6 lies past the top level 4 and still maps to Rune3 rather than running past
            // the last token.
            Assert.Equal(CurrencyType.Rune3, PokemonTool.GetTokenType(PokemonType.BallSwitcher, 6));
        }

        /// <summary>
        /// Returns the skill at levels -1, 0 and 4, in that order, to match the expected arrays
        /// above.
        /// </summary>
        private static int[] Values(PokemonType type)
        {
            return new[] { -1, 0, 4 }.Select(level => PokemonTool.GetSkillValue(type, level)).ToArray();
        }
    }
}
