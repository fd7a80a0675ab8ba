/*
 * Checks the real-money paths: gems and hearts, the separate ShopFrame, and unblocking a locked
 * level page. Each body runs inside Printed.Run, and its captured output is searched for "Purchase
 * not completed: <product>" lines that name what the game asked the store for. Those lines credit
 * nothing. The tests then call LocalStore.CompletePurchase with the same product name and check
 * that the reward arrives and the screen moves on.
 */
using System.Text.RegularExpressions;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Frames;
using UnityEngine.Purchasing;
using Example;
using Xunit;

namespace Game.Tests
{
    public class StoreTests
    {
        [Fact]
        public void RealMoneyButtonsReachTheStoreWhichAnswersUnpaid()
        {
            Isolated.Run(typeof(StoreTests), nameof(HeartsAndGemsUnpaid));
        }

        private static void HeartsAndGemsUnpaid()
        {
            Printed.Run(printed =>
            {
                var player = Player.AtLevelMap();
                player.Do("click LevelsFrame/MenuButton", "click SplashFrame/PokemonShopButton",
                    "click ShopPokemonFrame/Content/Cristalls/PokemonStockItem(Clone)");
                // The gem product name is the single word after the colon. It is reused below to
                // complete that same purchase and must begin with gems100.
                string gems = Regex.Match(printed.ToString(), @"Purchase not completed: (gems\w+)").Groups[1].Value;
                Assert.StartsWith("gems100", gems);
                // Still 10 sapphires: asking the store credits nothing.
                Assert.Equal(10f, CurrencyTool.Currency.GetValue(CurrencyType.Sapphire));

                GamePrefs.SelectedLevel = 20;
                // With four hearts removed none are left, so the level ends on the hearts-loss
                // screen, whose restore button goes to the store.
                for (int i = 0; i < 4; i++) GamePrefs.RemoveHeart();
                player.Do("click ShopPokemonFrame/MenuButton", "click SplashFrame/PlayButton", "click LevelsFrame/PlayButton",
                    "click HeartsLossFrame/RestoreHealthButton");
                Assert.Contains("Purchase not completed: restorehearts", printed.ToString());
                Assert.Equal(0, GamePrefs.GetCurrentHearts());
                Assert.Equal("screen: HeartsLossFrame", player.Screen);

                // The payments go through only by the test's own hand.
                LocalStore.CompletePurchase(gems);
                LocalStore.CompletePurchase("restorehearts");
                // 10 + 100 = 110 sapphires once the gem purchase completes. The hearts go back to
                // their maximum, and the screen then moves to the splash.
                Assert.Equal(110f, CurrencyTool.Currency.GetValue(CurrencyType.Sapphire));
                Assert.Equal(GamePrefs.GetMaxHearts(), GamePrefs.GetCurrentHearts());
                player.Wait(0.3f);
                Assert.Equal("screen: SplashFrame", player.Screen);
                player.NoErrors();
            });
        }

        [Fact]
        public void RealMoneyShopSellsThroughTheStoreAndGivesFreeBombsForAVideo()
        {
            Isolated.Run(typeof(StoreTests), nameof(RealMoneyShop));
        }

        private static void RealMoneyShop()
        {
            Printed.Run(printed =>
            {
                var player = Player.AtLevelMap();
                player.Do("click LevelsFrame/MenuButton", "click SplashFrame/PokemonShopButton", "click ShopPokemonFrame/ShopButton");
                Assert.Equal("screen: ShopFrame", player.Screen);
                float bombs = CurrencyTool.Currency.GetValue(CurrencyType.Bomb);
                player.Do("click ShopFrame/freebombs");
                // The video reward adds exactly one bomb.
                Assert.Equal(bombs + 1, CurrencyTool.Currency.GetValue(CurrencyType.Bomb));

                player.Do("click ShopFrame/disableads", "click ShopFrame/bombpack5");
                Assert.Contains("Purchase not completed: disableads", printed.ToString());
                Assert.Contains("Purchase not completed: bombpack5", printed.ToString());
                Assert.False(GamePrefs.IsDisabledAds);
                // The unpaid pack leaves the bomb count where the video left it.
                Assert.Equal(bombs + 1, CurrencyTool.Currency.GetValue(CurrencyType.Bomb));

                // Paid by the test's own hand: ads are off and the button shows it sold.
                LocalStore.CompletePurchase("disableads");
                player.Do("click ShopFrame/BackButton", "click ShopPokemonFrame/ShopButton");
                Assert.True(GamePrefs.IsDisabledAds);
                Assert.True(Session.Find("ShopFrame/disableads/Sold").GetComponent<UnityEngine.UI.Image>().enabled);
                player.NoErrors();
            });
        }

        [Fact]
        public void ArrowOnAFullyPlayedLockedPageUnblocksTheNextPageThroughTheStore()
        {
            Isolated.Run(typeof(StoreTests), nameof(UnblockTheNextPage));
        }

        private static void UnblockTheNextPage()
        {
            Printed.Run(printed =>
            {
                var player = Player.AtLevelMap();
                // Level 16 left unplayed while all of the next page is played, and a game left on
                // that page: the map opens there, a page blocked with all its levels played.
                AdTests.PlayedLevels(32);
                var levels = GamePrefs.GetLevels();
                // Index 15 is level 16, the last of the first page.
                levels[15] = 0;
                GamePrefs.SetLevels(levels);
                GamePrefs.SelectedLevel = 20;
                // A game is started on that page and left with Escape, and Play on the splash then
                // opens the map at that game's page.
                player.Do("click LevelsFrame/PlayButton", "wait 1", "key Escape", "click SplashFrame/PlayButton");
                Assert.Contains("PageText: 17 - 32", player.Output.ToString());

                player.Do("click LevelsFrame/RightButton");
                Assert.Contains("popup LevelBlockWarningFrame [UnblockButton] [BackButton]", player.Output.ToString());
                // All of the page's stars are earned; UnblockTooEarly shows the same button with 0
                // / 48.
                Assert.Contains("StarsCountText: 48 / 48", player.Output.ToString());
                player.Do("click LevelBlockWarningFrame/UnblockButton");
                // The dots were drawn while the store connected, and went with the connection panel.
                Assert.Contains("Connecting", LevelsFrame.Instanse.LevelBlockWarningFrame.ConnectionText.text);
                Assert.DoesNotContain("Connecting", string.Join("\n", player.Session.Describe(false)));
                Assert.Contains("Purchase not completed: unblocklevels", printed.ToString());
                Assert.Equal("screen: LevelsFrame", player.Screen);
                // Entry 32 follows the page 17 - 32. It stays 0 until the purchase is paid, then
                // reads 1, becomes the selected level, and its game starts.
                Assert.Equal(0, GamePrefs.GetLevels()[32]);

                LocalStore.CompletePurchase("unblocklevels");
                player.Wait(0.3f);
                Assert.Equal(1, GamePrefs.GetLevels()[32]);
                Assert.Equal(32, GamePrefs.SelectedLevel);
                Assert.Equal("screen: GameFrame", player.Screen);
                player.NoErrors();
            });
        }

        [Fact]
        public void UnblockOnAPageNotFullyPlayedDoesNothing()
        {
            Isolated.Run(typeof(StoreTests), nameof(UnblockTooEarly));
        }

        private static void UnblockTooEarly()
        {
            Printed.Run(printed =>
            {
                var player = Player.AtLevelMap();
                // On the first page, with nothing played, the unblock button starts no purchase
                // and the store stays unconnected.
                player.Do("click LevelsFrame/RightButton", "click LevelBlockWarningFrame/UnblockButton");
                Assert.Contains("popup LevelBlockWarningFrame", player.Output.ToString());
                Assert.Contains("StarsCountText: 0 / 48", player.Output.ToString());
                Assert.DoesNotContain("Purchase", printed.ToString());
                Assert.False(PurchaseHelper.IsConnected);

                // Escape closes the warning and leaves the map in place.
                player.Do("key Escape");
                Assert.DoesNotContain("popup LevelBlockWarningFrame", string.Join("\n", player.Session.Describe(false)));
                Assert.Equal("screen: LevelsFrame", player.Screen);
                player.NoErrors();
            });
        }
    }
}
