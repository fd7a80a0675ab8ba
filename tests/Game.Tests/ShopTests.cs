/*
 * Drives the deal shop through Player commands, which name controls by their scene paths, and
 * checks what it shows against the deal data from PokemonTool.GetDailyDeals and the balances in
 * CurrencyTool. Each Fact hands a private body to Isolated.Run by class and method name. The
 * restart test follows it with Isolated.Restart and carries what the shop showed across in a file.
 * The helpers read tiles by section and position, so the checks expect tile i to show deal i of
 * the matching list. The roll-over and discount bodies use no Player: they set their state with
 * GamePrefs and the tools, then ask PokemonTool for deals.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Game.Contracts.Infos;
using Assets.Game.Core;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Controls.Pokemons;
using Assets.Game.UI.Frames;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using Example;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The shop from the start: its entries, the deal tiles, buying, refreshing, real-money tiles,
    /// the deals across a restart and the currency counters; then the rules of the daily deals.
    /// </summary>
    public class ShopTests
    {
        /// <summary>
        /// Child names under ShopPokemonFrame/Content, in the same order as the deal lists built in
        /// OpenShop and Describe. Section s is paired with list s, so a change of order here must
        /// be made there too.
        /// </summary>
        private static readonly string[] Sections = { "PokemonDeals", "Cristalls", "Bombs", "Coins", "Tokens" };

        /// <summary>
        /// Only active tiles are returned, so the lengths and indexes compared with the deal lists
        /// cover the tiles on show and skip any left inactive under the section.
        /// </summary>
        private static PokemonStockItem[] Tiles(string section)
        {
            return Session.Find("ShopPokemonFrame/Content/" + section).GetComponentsInChildren<PokemonStockItem>()
                .Where(t => t.gameObject.activeSelf).ToArray();
        }

        // A tap on a tile: its own button, as the pooled tiles share one name.
        private static void Tap(Player player, PokemonStockItem tile)
        {
            tile.GetComponent<Button>().onClick.Invoke();
            player.Wait(0.3f);
        }

        private static float Balance(CurrencyType type)
        {
            return CurrencyTool.Currency.GetValue(type);
        }

        // The shop's content is scrolled to bring that section to the top.
        private static void ScrolledTo(Func<ShopPokemonFrame, RectTransform> section)
        {
            var shop = ShopPokemonFrame.Instance;
            // A section sits at the top when the content's y is the negative of the section's y: a
            // section at y -400 needs the content at 400.
            Assert.Equal(-section(shop).anchoredPosition.y, shop.Content.anchoredPosition.y);
        }

        [Fact]
        public void ShopOpensFromItsEntriesWithEveryTilePriced()
        {
            Isolated.Run(typeof(ShopTests), nameof(OpenShop));
        }

        private static void OpenShop()
        {
            var player = Player.AtLevelMap();
            player.Do("click LevelsFrame/MenuButton", "click SplashFrame/PokemonShopButton");
            Assert.Equal("screen: ShopPokemonFrame", player.Screen);
            ScrolledTo(s => s.PokemonDealsContent);

            DailyDealsInfo deals = PokemonTool.GetDailyDeals();
            var lists = new[] { deals.PokemonDeals, deals.Cristalls, deals.Bombs, deals.Coins, deals.Tokens };
            for (int s = 0; s < Sections.Length; s++)
            {
                PokemonStockItem[] tiles = Tiles(Sections[s]);
                for (int i = 0; i < lists[s].Count; i++)
                {
                    // A deal without a price is free: its tile shows the free mark instead of a
                    // price, and the price checks are skipped.
                    if (lists[s][i].Price == null)
                    {
                        Assert.True(tiles[i].Menu_Free.enabled);
                        continue;
                    }
                    // The section and index go into the message so that a failing tile can be
                    // found.
                    Assert.True(tiles[i].PriceText.enabled, Sections[s] + " " + i);
                    Assert.NotEmpty(tiles[i].PriceText.text);
                    // Real-money prices must carry the store's currency code; other currencies
                    // only need some text.
                    if (lists[s][i].Price.Type == CurrencyType.Real)
                        Assert.Contains(PurchaseHelper.CurrencyCode, tiles[i].PriceText.text);
                }
                // The creature section has two tiles beyond its deals; every other section has
                // exactly one tile per deal.
                Assert.Equal(s == 0 ? lists[s].Count + 2 : lists[s].Count, tiles.Length);
            }
            // The currency sections hold fixed counts: 6 gem packs, 3 bomb packs, 6 coin packs and
            // 3 token deals.
            Assert.Equal(new[] { 6, 3, 6, 3 }, new[] { deals.Cristalls.Count, deals.Bombs.Count, deals.Coins.Count, deals.Tokens.Count });
            // The tile at index 1 of the creature section is expected to be locked and to show the
            // level it opens at.
            Assert.Equal("Opens at level 2", Tiles("PokemonDeals")[1].LockText.text);

            // A currency counter opens the shop at that currency.
            player.Do("click ShopPokemonFrame/MenuButton", "click TopFrame/SapphireControl");
            Assert.Equal("screen: ShopPokemonFrame", player.Screen);
            ScrolledTo(s => s.CristallsContent);

            // A booster at 0 in play opens it at the bombs; back returns to the game.
            CurrencyTool.Currency.SetValue(CurrencyType.Multy, 0);
            PokemonTool.UpgradeLevel.SetValue(PokemonType.MultiColor, 0);
            player.Do("click ShopPokemonFrame/MenuButton", "click SplashFrame/PlayButton", "click LevelsFrame/PlayButton",
                "click GameFrame/MenuButton");
            player.Wait(0.7f);
            player.Do("click GameFrame/ButtonController/MultyButton");
            Assert.Equal("screen: ShopPokemonFrame", player.Screen);
            ScrolledTo(s => s.BombsContent);
            player.Do("click ShopPokemonFrame/BackButton");
            Assert.Equal("screen: GameFrame", player.Screen);
            player.NoErrors();
        }

        [Fact]
        public void FreeDealCreditsAtOnceAndPricedDealsAreBoughtInTheDialog()
        {
            Isolated.Run(typeof(ShopTests), nameof(BuyDeals));
        }

        private static void BuyDeals()
        {
            var player = Player.AtLevelMap();
            player.Do("click LevelsFrame/MenuButton");
            // Five levels won, Ball Switcher found with 8 of its 10 puzzles, plenty to spend, and the
            // first day's deals over.
            byte[] levels = GamePrefs.GetLevels();
            // The array from GetLevels is changed and written back with SetLevels before the shop
            // is opened.
            for (int i = 0; i < 5; i++) levels[i] = 3;
            GamePrefs.SetLevels(levels);
            PokemonTool.UpgradeLevel.SetValue(PokemonType.BallSwitcher, 0);
            PokemonTool.Puzzles.SetValue(PokemonType.BallSwitcher, 8);
            CurrencyTool.Currency.SetValue(CurrencyType.Coins, 20000);
            CurrencyTool.Currency.SetValue(CurrencyType.Sapphire, 1000);
            // Expiring the saved deals and submitting them makes the next lookup roll over, which
            // is why the shop opens on day 2 below.
            PokemonTool.DailyDeals.GetValue().ExpiredTime = DateTime.Now.AddSeconds(-1);
            PokemonTool.DailyDeals.Submit();

            player.Do("click SplashFrame/PokemonShopButton");
            DailyDealsInfo deals = PokemonTool.GetDailyDeals();
            Assert.Equal(2, deals.DayIndex);

            // The day's gift is free: it is credited at once and the tile is checked.
            PokemonStockItemInfo gift = deals.PokemonDeals[0];
            Assert.Null(gift.Price);
            // The gift's reward is read from GetPrice, as its Price is null; that currency must
            // rise by exactly the reward.
            float before = Balance(gift.GetPrice.Type);
            Tap(player, Tiles("PokemonDeals")[0]);
            Assert.Equal(before + gift.GetPrice.Value, Balance(gift.GetPrice.Type));
            Assert.True(gift.IsSold);
            Assert.True(Tiles("PokemonDeals")[0].CheckImg.enabled);
            // A free deal leaves no buy dialog open.
            Assert.False(ShopPokemonFrame.Instance.BuyFrame.gameObject.activeSelf);

            // A creature's puzzles: the dialog shows it, and buying spends the coins and adds the puzzles.
            int index = deals.PokemonDeals.FindIndex(d => d.Type == PokemonType.BallSwitcher);
            PokemonStockItemInfo puzzles = deals.PokemonDeals[index];
            Assert.Equal(CurrencyType.Coins, puzzles.Price.Type);
            float coins = Balance(CurrencyType.Coins);
            Tap(player, Tiles("PokemonDeals")[index]);
            Assert.Contains("TitleText: Ball Switcher", player.Output.ToString());
            player.Do("click ShopPokemonFrame/BuyFrame/BuyButton");
            player.Wait(1f);
            Assert.Equal(coins - puzzles.Price.Value, Balance(CurrencyType.Coins));
            // The total is the 8 set up earlier plus the deal's count; a count of 2 already makes
            // 10.
            Assert.Equal(8 + puzzles.Count, PokemonTool.Puzzles.GetValue(PokemonType.BallSwitcher));
            Assert.True(puzzles.IsSold);
            // Puzzles enough for the next level: the creature's page opens; back is the shop.
            Assert.Equal("screen: CurrentPokemonFrame", player.Screen);
            player.Do("click CurrentPokemonFrame/BackButton");
            Assert.Equal("screen: ShopPokemonFrame", player.Screen);
            Assert.True(Tiles("PokemonDeals")[index].CheckImg.enabled);

            // A bomb pack: the price is spent and each of the three boosters gains the pack.
            PokemonStockItemInfo pack = deals.Bombs[0];
            float price = Balance(pack.Price.Type);
            Tap(player, Tiles("Bombs")[0]);
            player.Do("click ShopPokemonFrame/BuyFrame/BuyButton");
            Assert.Equal(price - pack.Price.Value, Balance(pack.Price.Type));
            Assert.Equal(new[] { 8f, 8f, 8f }, new[] { Balance(CurrencyType.Bomb), Balance(CurrencyType.Electro), Balance(CurrencyType.Multy) });
            Assert.True(Tiles("Bombs")[0].CheckImg.enabled);
            Assert.False(ShopPokemonFrame.Instance.BuyFrame.gameObject.activeSelf);
            player.NoErrors();
        }

        [Fact]
        public void RefreshIsFreeOnceThenCostsRisingCoins()
        {
            Isolated.Run(typeof(ShopTests), nameof(RefreshDeals));
        }

        private static void RefreshDeals()
        {
            var player = Player.AtLevelMap();
            // RefreshButton opens the RefreshAction panel; its ForceActionButton confirms the
            // refresh at the price shown.
            player.Do("click LevelsFrame/MenuButton", "click SplashFrame/PokemonShopButton", "click ShopPokemonFrame/RefreshButton");
            var refresh = ShopPokemonFrame.Instance.RefreshAction;
            Assert.Equal("Free", refresh.PriceText.text);
            player.Do("click ShopPokemonFrame/RefreshAction/ForceActionButton");
            DailyDealsInfo deals = PokemonTool.GetDailyDeals();
            Assert.Equal(2, deals.DayIndex);
            // The free refresh moves the deals to day 2 and leaves the 100 starting coins
            // untouched.
            Assert.Equal(100f, Balance(CurrencyType.Coins));
            Assert.False(refresh.gameObject.activeSelf);
            // The tiles show the new day: its gift replaced the first day's token.
            Assert.NotEqual(CurrencyType.Rune0, deals.PokemonDeals[0].GetPrice.Type);
            Assert.Equal(CurrencyTool.GetCurrencyString(deals.PokemonDeals[0].GetPrice.Type, deals.PokemonDeals[0].GetPrice.Value),
                Tiles("PokemonDeals")[0].GetPriceText.text);

            // The next costs coins: too few are refused.
            player.Do("click ShopPokemonFrame/RefreshButton");
            // The second refresh costs 2000. The number is matched together with the brackets
            // around it, so text such as 20000 or 12000 would fail.
            Assert.Contains(">2000<", refresh.PriceText.text);
            player.Do("click ShopPokemonFrame/RefreshAction/ForceActionButton");
            // With 100 coins against 2000, the refresh is refused and the required amount is
            // shown.
            Assert.Contains("RequiredText: Required: 2000", player.Output.ToString());
            // deals is the instance the refresh updates, so its DayIndex follows each refresh
            // without another lookup.
            Assert.Equal(2, deals.DayIndex);

            // 100 + 2400 = 2500 coins; paying 2000 leaves 500 and moves the day to 3.
            CurrencyTool.AppendCurrency(Affilation.InAppPurchasesGift, CurrencyType.Coins, 2400);
            player.Do("click NotEnoughtFrame/BackButton", "click ShopPokemonFrame/RefreshAction/ForceActionButton");
            Assert.Equal(3, deals.DayIndex);
            Assert.Equal(500f, Balance(CurrencyType.Coins));
            player.Do("click ShopPokemonFrame/RefreshButton");
            // Each paid refresh raises the next price: 2000, then 2500.
            Assert.Contains(">2500<", refresh.PriceText.text);
            player.NoErrors();
        }

        [Fact]
        public void TheMenusShopButtonCountsUnseenDealsUntilTheShopIsOpened()
        {
            Isolated.Run(typeof(ShopTests), nameof(SeeTheDeals));
        }

        private static void SeeTheDeals()
        {
            var player = Player.AtLevelMap();
            player.Do("click LevelsFrame/MenuButton");
            // The same text component is read before and after the visit, so the badge must be
            // updated in place.
            var count = Session.Find("SplashFrame/PokemonShopButton/CountText").GetComponent<TMPro.TextMeshProUGUI>();
            // The badge counts the creature deals, and the day has at least one.
            Assert.Equal(PokemonTool.GetDailyDeals().PokemonDeals.Count.ToString(), count.text);
            Assert.NotEqual("0", count.text);
            player.Do("click SplashFrame/PokemonShopButton", "click ShopPokemonFrame/MenuButton");
            // Opening the shop once and leaving it brings the badge to 0.
            Assert.Equal("0", count.text);
            player.NoErrors();
        }

        [Fact]
        public void DealsStayTheSameAcrossARestartWithinTheirTime()
        {
            Isolated.Run(typeof(ShopTests), nameof(ShopBeforeRestart));
            // The second half runs after Isolated.Restart and checks what survives it: the day
            // index, and the tiles written to the file.
            Isolated.Restart(typeof(ShopTests), nameof(ShopAfterRestart));
        }

        private static string ShownFile
        {
            // Path.GetDirectoryName gives the folder of the file named by GAME_PREFS_FILE, and
            // shop.txt is joined to that folder.
            get { return Path.Combine(Path.GetDirectoryName(Environment.GetEnvironmentVariable("GAME_PREFS_FILE")), "shop.txt"); }
        }

        private static string ShownTiles()
        {
            // Every enabled text on every active tile, section by section, becomes a "name: text"
            // line. Any change of order, price or label between the halves breaks the equality.
            return string.Join("\n", Sections.SelectMany(s => Tiles(s)).SelectMany(t => t.GetComponentsInChildren<TMPro.TextMeshProUGUI>())
                .Where(text => text.enabled).Select(text => text.name + ": " + text.text));
        }

        private static void ShopBeforeRestart()
        {
            var player = Player.AtLevelMap();
            player.Do("click LevelsFrame/MenuButton", "click SplashFrame/PokemonShopButton");
            File.WriteAllText(ShownFile, ShownTiles());
            player.Do("quit");
        }

        private static void ShopAfterRestart()
        {
            // Here the game is started with new Player() rather than AtLevelMap; after the wait it
            // is expected on the splash screen.
            var player = new Player();
            player.Wait(3.2f);
            Assert.Equal("screen: SplashFrame", player.Screen);
            player.Do("click SplashFrame/PokemonShopButton");
            // Still day 1: the restart alone does not roll the deals over.
            Assert.Equal(1, PokemonTool.GetDailyDeals().DayIndex);
            Assert.Equal(File.ReadAllText(ShownFile), ShownTiles());
            player.NoErrors();
        }

        [Fact]
        public void CountersFollowTheBalancesAndOverspendingIsRefused()
        {
            Isolated.Run(typeof(ShopTests), nameof(WatchCounters));
        }

        private static string Counter(CurrencyType type)
        {
            // The enum name picks the control: Coins gives TopFrame/CoinsControl.
            return Session.Find("TopFrame/" + type + "Control").GetComponent<CurrencyControl>().Count.text;
        }

        private static void WatchCounters()
        {
            var player = Player.AtLevelMap();
            // Starting counters: 100 coins, 10 sapphires, 4 hearts.
            Assert.Equal(new[] { "100", "10", "4" }, new[] { Counter(CurrencyType.Coins), Counter(CurrencyType.Sapphire), Counter(CurrencyType.Hearts) });

            // 1500 coins for 30 sapphires, with 10: refused, nothing changes.
            player.Do("click LevelsFrame/MenuButton", "click SplashFrame/PokemonShopButton");
            Tap(player, Tiles("Coins")[0]);
            player.Do("click ShopPokemonFrame/BuyFrame/BuyButton");
            string shown = player.Output.ToString();
            // The refusal screen names both sides, 30 required and 10 available. No balance
            // changes and the pack is not marked sold.
            Assert.Contains("RequiredText: Required: 30", shown);
            Assert.Contains("AvailableText: Available: 10", shown);
            Assert.Equal(new[] { 100f, 10f }, new[] { Balance(CurrencyType.Coins), Balance(CurrencyType.Sapphire) });
            Assert.Equal("10", Counter(CurrencyType.Sapphire));
            Assert.False(PokemonTool.GetDailyDeals().Coins[0].IsSold);

            // Gems come in: the counter rises; the pack is bought: sapphires drop, coins rise.
            player.Do("click NotEnoughtFrame/BackButton");
            // 10 + 90 = 100 sapphires; the counter must follow without the shop being reopened.
            CurrencyTool.AppendCurrency(Affilation.InAppPurchases, CurrencyType.Sapphire, 90);
            player.Wait(0.8f);
            Assert.Equal("100", Counter(CurrencyType.Sapphire));
            // After Back from the refusal the buy dialog is still open, so its BuyButton can be
            // pressed again.
            player.Do("click ShopPokemonFrame/BuyFrame/BuyButton");
            player.Wait(0.8f);
            // 100 - 30 = 70 sapphires and 100 + 1500 = 1600 coins.
            Assert.Equal(new[] { "1600", "70" }, new[] { Counter(CurrencyType.Coins), Counter(CurrencyType.Sapphire) });

            // Other screens show the same counters.
            player.Do("click ShopPokemonFrame/MenuButton", "click SplashFrame/PlayButton");
            Assert.Equal("screen: LevelsFrame", player.Screen);
            Assert.Equal(new[] { "1600", "70" }, new[] { Counter(CurrencyType.Coins), Counter(CurrencyType.Sapphire) });
            player.NoErrors();
        }

        [Fact]
        public void DealsRollOverAfterTheirTimeAndRepeatPerDayIndex()
        {
            Isolated.Run(typeof(ShopTests), nameof(RollOver));
        }

        private static string Describe(DailyDealsInfo deals)
        {
            var lists = new List<List<PokemonStockItemInfo>> { deals.PokemonDeals, deals.Cristalls, deals.Bombs, deals.Coins, deals.Tokens };
            // One line per deal in section order: type, count cut to an integer, purchase, the
            // price with its discount or "free", and the reward. Equal texts mean equal deal sets.
            return string.Join("\n", lists.SelectMany(list => list).Select(d => string.Format("{0} {1} {2} {3} {4}", d.Type, (int)d.Count, d.Purchase,
                d.Price == null ? "free" : d.Price.Type + " " + d.Price.Value + " -" + d.Price.Discount + "%", d.GetPrice == null ? "" : d.GetPrice.Type + " " + d.GetPrice.Value)));
        }

        private static void RollOver()
        {
            // With no setup, the first lookup gives day 1.
            DailyDealsInfo deals = PokemonTool.GetDailyDeals();
            Assert.Equal(1, deals.DayIndex);
            string first = Describe(deals);

            // Within their time the deals stay.
            Assert.Equal(first, Describe(PokemonTool.GetDailyDeals()));
            Assert.Equal(1, deals.DayIndex);

            // After it, the next day's deals, good for six hours.
            deals.ExpiredTime = DateTime.Now.AddSeconds(-1);
            // The checks read deals afterwards, so the roll-over is expected to update this same
            // instance.
            PokemonTool.GetDailyDeals();
            Assert.Equal(2, deals.DayIndex);
            Assert.True(deals.ExpiredTime > DateTime.Now.AddHours(5.9));
            string second = Describe(deals);
            Assert.NotEqual(first, second);

            // The same day index gives the same deals.
            deals.DayIndex = 1;
            deals.ExpiredTime = DateTime.Now.AddSeconds(-1);
            PokemonTool.GetDailyDeals();
            Assert.Equal(second, Describe(deals));
        }

        [Fact]
        public void DealPricesCarryTheirDiscounts()
        {
            Isolated.Run(typeof(ShopTests), nameof(DiscountedPrices));
        }

        private static void DiscountedPrices()
        {
            // Sixteen levels won (four creature slots), three creatures found; Puzzles Price at
            // level 2 grants at least 25% off creature deals.
            byte[] levels = GamePrefs.GetLevels();
            for (int i = 0; i < 16; i++) levels[i] = 3;
            GamePrefs.SetLevels(levels);
            PokemonTool.UpgradeLevel.SetValue(PokemonType.BallSwitcher, 0);
            PokemonTool.UpgradeLevel.SetValue(PokemonType.Hearts, 1);
            PokemonTool.UpgradeLevel.SetValue(PokemonType.PuzzlesPrice, 2);
            Assert.Equal(4, PokemonTool.GetMaxPokemonStockItemsCount());

            // The first call sets day 1; each GetDailyDeals(true) after it is expected to move one
            // day on, from 2 through 12.
            PokemonTool.GetDailyDeals();
            int onSale = 0;
            for (int day = 2; day <= 12; day++)
            {
                DailyDealsInfo deals = PokemonTool.GetDailyDeals(true);
                Assert.Equal(day, deals.DayIndex);
                // Slots of type None are left out; each creature deal is checked against its
                // current upgrade contract.
                foreach (PokemonStockItemInfo deal in deals.PokemonDeals.Where(d => d.Type != PokemonType.None))
                {
                    var upgrade = PokemonTool.GetCurrentUpgradeContract(deal.Type);
                    // The first three days creatures sell for coins without a discount.
                    if (deal.Price.Type == CurrencyType.Coins)
                        Assert.Equal(new[] { deal.Count * upgrade.PuzzleCoinsPrice, 0 }, new[] { deal.Price.Value, deal.Price.Discount });
                    else
                    {
                        Assert.True(day >= 4);
                        Assert.Equal(CurrencyType.Sapphire, deal.Price.Type);
                        // Convert.ToInt32 rounds to the nearest integer and sends halves to the
                        // even neighbour: 12.5 gives 12 and 13.5 gives 14.
                        Assert.Equal(Convert.ToInt32(deal.Count * upgrade.PuzzleCristallPrice), deal.Price.Value);
                        Assert.True(deal.Price.Discount >= 25);
                        onSale++;
                    }
                }
                // One coin pack and one token deal are on sale each day.
                Assert.Single(deals.Coins, c => new[] { 20, 40, 60, 80 }.Contains(c.Price.Discount));
                Assert.Single(deals.Tokens, c => c.Price.Discount > 0);
            }
            // At least one sapphire deal must have appeared over the eleven days, or the discount
            // checks above would have checked nothing.
            Assert.True(onSale > 0);

            // A sale is paid at its discounted price, rounded: 199 at 20% costs 159.
            CurrencyTool.Currency.SetValue(CurrencyType.Sapphire, 200);
            // Purchase succeeds because the 200 sapphires cover the discounted 159.
            Assert.True(CurrencyTool.Purchase("test", new Price(CurrencyType.Sapphire, 199, 20)));
            // 200 - 159 = 41.
            Assert.Equal(41f, Balance(CurrencyType.Sapphire));
        }
    }
}
