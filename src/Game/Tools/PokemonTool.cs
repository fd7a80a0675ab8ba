/*
 * Keeps the player's collected creatures and the shop offers built around them. Per-type upgrade
 * levels and puzzle counts live in persisted preference stores, where an upgrade level of -1 marks
 * a type not yet found. Most methods read those stores, look up creature and upgrade rows in
 * DataBase, and write changes back. The daily deals and the stars chest are built from
 * System.Random generators seeded by a stored index (DayIndex or the chest Index), so the same
 * index rebuilds the same offers. Stored records are changed on the object GetValue returns and
 * then Submit is called.
 */
using Assets.Game.Contracts.Infos;
using Assets.Game.Contracts.Serialize;
using Assets.Game.Core;
using Assets.Game.Core.Prefs;
using Assets.Game.Enums;
using Assets.Game.Quests;
using Assets.Game.UI.Controls.Pokemons;
using Assets.Game.UI.Frames;
using Assets.GameIntegration.Access.Enums;
using Assets.GameIntegration.Core;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.DataContracts;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Game.Tools
{
    public static class PokemonTool
    {
        /// <summary>
        /// Lifetime of one daily deals set; each regeneration sets the expiry this many hours
        /// ahead.
        /// </summary>
        private const int DaylyDealsHours = 6;

        /// <summary>
        /// The delegate builds the first deals record: DayIndex 0, expiring six hours from
        /// creation, Price 1500. GetDailyDeals treats an empty PokemonDeals list as a reason to
        /// regenerate, so this empty record is filled on first use.
        /// </summary>
        public static PrefsOne<DailyDealsInfo> DailyDeals = new PrefsOne<DailyDealsInfo>("DailyDeals",
            delegate { return new DailyDealsInfo { DayIndex = 0, ExpiredTime = DateTime.Now.AddHours(DaylyDealsHours), Price = 1500 }; });

        /// <summary>
        /// Reads the stored state of one page under the key "PageTaked_" plus the page number,
        /// falling back to PokemonPageState.Fail when nothing is stored.
        /// </summary>
        public static int GetPageState(int page)
        {
            return ObscuredPrefs.GetInt("PageTaked_" + page, PokemonPageState.Fail);
        }

        public static void SetPageAsOpened(int page)
        {
            PokemonTool.SetPageState(page, PokemonPageState.Opened);
        }

        /// <summary>
        /// Writes the state under the same key that GetPageState reads, then calls Save straight
        /// away so the value is flushed at once rather than left pending.
        /// </summary>
        public static void SetPageState(int page, int value)
        {
            ObscuredPrefs.SetInt("PageTaked_" + page, value);
            ObscuredPrefs.Save();
        }

        /// <summary>
        /// Number of deal items the player has not looked at yet. GetDailyDeals sets it on
        /// regeneration and adds to it when it tops up the list.
        /// </summary>
        public static PrefsValue<int> UnlookedDealsCount = new PrefsValue<int>("UnlookedDealsCount", 0);
        public static PrefsEnumValue<PokemonType, bool> LookedPokemons = new PrefsEnumValue<PokemonType, bool>(false);
        /// <summary>
        /// Per-type upgrade level with a default of -1. Throughout this class -1 (or any negative
        /// value) means the type has not been found; found types run from their start level up to
        /// DataBase.MaxUpradeLevel.
        /// </summary>
        public static PrefsEnumValue<PokemonType, int> UpgradeLevel = new PrefsEnumValue<PokemonType, int>("Upgrade", -1);
        /// <summary>
        /// Per-type count of collected puzzles, the resource compared against
        /// UpgradeContract.PuzzleCount to decide if an upgrade is ready.
        /// </summary>
        public static PrefsEnumValue<PokemonType, int> Puzzles = new PrefsEnumValue<PokemonType, int>("Puzzles", 0);
        /// <summary>
        /// The chest starts with CurrentStarsCount -1, which CheckStarsChest reads as "not started
        /// yet", and stays locked for 30 minutes after the record is created.
        /// </summary>
        public static PrefsOne<ChestInfo> StarsChest = new PrefsOne<ChestInfo>("StarsChest", delegate
            {
                return new ChestInfo
                {
                    CurrentStarsCount = -1,
                    LockedTime = DateTime.Now.AddMinutes(30),
                    Index = 0
                };
            });

        /// <summary>
        /// Counts found types whose puzzles cover the cost of their next upgrade. Types still at -1
        /// are skipped before IsReadyForUpgrade runs; types past the last upgrade row get a null
        /// contract there and are not counted.
        /// </summary>
        public static int CalcNeedUpgradedPokemons()
        {
            int count = 0;
            IList<PokemonContract> pokemons = DataBase.GetPokemons().GetValues();

            foreach (PokemonContract pokemon in pokemons)
            {
                if (PokemonTool.UpgradeLevel.GetValue(pokemon.Type) == -1)
                    continue;

                if (PokemonTool.IsReadyForUpgrade(pokemon.Type))
                    count++;
            }
            return count;
        }

        /// <summary>
        /// Writes serialized creature records back into the stores, overwriting level and puzzles
        /// for each listed type. Types missing from the list keep their stored values. A null list
        /// does nothing.
        /// </summary>
        public static void ApplyPokemons(List<PokemonInfo> pokemons)
        {
            if (pokemons == null)
                return;
            foreach (PokemonInfo pokemon in pokemons)
            {
                PokemonTool.UpgradeLevel.SetValue(pokemon.Type, pokemon.Level);
                PokemonTool.Puzzles.SetValue(pokemon.Type, pokemon.PuzzlesCount);
            }
        }

        /// <summary>
        /// Builds the list that ApplyPokemons reads back. Only found types (level above -1) are
        /// included, so unfound types stay at their defaults after a round trip.
        /// </summary>
        public static List<PokemonInfo> ReadPokemons()
        {
            List<PokemonInfo> pokemons = new List<PokemonInfo>();
            IList<PokemonContract> pokemonContracts = DataBase.GetPokemons().GetValues();

            foreach (PokemonContract pokemon in pokemonContracts)
            {
                int level = PokemonTool.UpgradeLevel.GetValue(pokemon.Type);
                if (level > -1)
                {
                    pokemons.Add(new PokemonInfo { Level = level, PuzzlesCount = PokemonTool.Puzzles.GetValue(pokemon.Type), Type = pokemon.Type });
                }
            }
            return pokemons;
        }

        /// <summary>
        /// Starts a chest once its lock time has passed: it records the star total at that moment
        /// and picks how many more stars are needed. A chest that has already started
        /// (CurrentStarsCount not -1) or is still locked is left alone and nothing is submitted.
        /// </summary>
        public static void CheckStarsChest()
        {
            ChestInfo chest = PokemonTool.StarsChest.GetValue();

            DateTime now = DateTime.Now;

            if (chest.LockedTime >= now)
                return;

            if (chest.CurrentStarsCount == -1)
            {
                chest.BeginStarsCount = GamePrefs.GetCurrentStarsCount();
                chest.CurrentStarsCount = chest.BeginStarsCount;

                // The first chest (Index 0) always needs 15 stars. Later chests draw 10, 15 or 20
                // from a generator seeded by the chest index, so the same index always gives the
                // same target.
                int needStars = 10;
                if (chest.Index == 0)
                {
                    needStars = 15;
                }
                else
                {
                    System.Random random = new System.Random(chest.Index);
                    switch (random.Next(0, 3))
                    {
                        case 0: needStars = 10; break;
                        case 1: needStars = 15; break;
                        case 2: needStars = 20; break;
                    }
                }

                chest.NeedStarsCount = needStars;
                PokemonTool.StarsChest.Submit();
            }
        }

        /// <summary>
        /// Moves on to the next chest: it raises Index (which also changes the reward seed), resets
        /// the -1 "not started" marker, and locks the chest for a number of seconds given by the
        /// StarsChestTime skill. For example, skill level 2 gives 10800 - 2*1800 = 7200 seconds.
        /// </summary>
        public static void SetNextStarsChest()
        {
            ChestInfo chest = PokemonTool.StarsChest.GetValue();
            chest.Index++;
            chest.CurrentStarsCount = -1;
            chest.LockedTime = DateTime.Now.AddSeconds(GetCurrentLevelSkillValue(PokemonType.StarsChestTime));
            PokemonTool.StarsChest.Submit();
        }

        /// <summary>
        /// Ascending stage thresholds, each offset by B = BeginPokemonPage*16 (the "0 * 16" term
        /// adds nothing): B, B+1, B+4, B+15, B+47, B+63, B+95, B+143, B+207.
        /// GetUnlockPokemonShopPage groups them in threes, and GetMaxPokemonStockItemsCount counts
        /// how many have been passed.
        /// </summary>
        public static int[] UnlockStages = new int[] { 0 * 16 + GamePrefs.BeginPokemonPage * 16, 1 + (0 * 16 + GamePrefs.BeginPokemonPage * 16), 4 + (0 * 16 + GamePrefs.BeginPokemonPage * 16), 15 + (0 * 16 + GamePrefs.BeginPokemonPage * 16), 47 + (0 * 16 + GamePrefs.BeginPokemonPage * 16), 
                                                     63 + (0 * 16 + GamePrefs.BeginPokemonPage * 16), 95 + (0 * 16 + GamePrefs.BeginPokemonPage * 16), 143 + (0 * 16 + GamePrefs.BeginPokemonPage * 16), 207 + (0 * 16 + GamePrefs.BeginPokemonPage * 16) };

        /// <summary>
        /// Turns a zero-based stage into a shop page. The stage is made one-based, and every
        /// threshold at or below it sets page to (i+1)/3; because the thresholds ascend, the last
        /// match wins. For example, stage B+14 becomes B+15, matches thresholds 0 to 3, and gives
        /// (3+1)/3 = 1. The result is capped at (9-1)/3 = 2.
        /// </summary>
        public static int GetUnlockPokemonShopPage(int stage)
        {
            stage++;
            int page = 0;
            for (int i = 0; i < UnlockStages.Length; i++)
            {
                if (UnlockStages[i] <= stage)
                    page = (i + 1) / 3;
            }
            return Mathf.Min(page, (UnlockStages.Length - 1) / 3);
        }

        /// <summary>
        /// Picks creature puzzle rewards for a seed. Only upgradable types take part, and one or
        /// two rewards are drawn (fewer if the pool is smaller or maxCount is lower). An empty pool
        /// gives an empty list.
        /// </summary>
        public static List<PokemonStockItemInfo> GetChestPokemons(int seed, int appendPercent, int maxCount = -1)
        {
            List<PokemonStockItemInfo> items = new List<PokemonStockItemInfo>();

            IList<PokemonContract> pokemonList = DataBase.GetPokemons().GetValues();
            List<PokemonContract> pokemons = LinqTool.Where(pokemonList, p => PokemonTool.IsUpgradable(p.Type));
            RandomConvergent<PokemonContract> random = new RandomConvergent<PokemonContract>(pokemons, seed);
            KeyRepository<PrefsRandomPercentValue, PokemonType> pokemonRands = DataBase.GetPokemonsRandoms();

            System.Random rands = new System.Random(seed);
            // rands.Next(1, 3) returns 1 or 2. The same generator later sets the puzzle amounts,
            // so the whole result depends only on the seed and the stored state.
            int count = Mathf.Min(pokemons.Count, rands.Next(1, 3));
            if (maxCount > 0)
                count = Mathf.Min(count, maxCount);

            for (int i = 0; i < count; i++)
            {
                if (random.IsEof())
                    random.Reset();
                PokemonContract pokemon = random.Next();

                PrefsRandomPercentValue rand = pokemonRands.GetById(pokemon.Type);
                // A failed percent try does not use up the slot: the i-- below repeats this
                // iteration with the next creature drawn from the convergent sequence.
                if (rand.IsGoodTry())
                {
                    UpgradeContract upgrade = GetCurrentUpgradeContract(pokemon.Type);

                    // The amount is drawn inclusively from PuzzlesFrom to PuzzlesTo, scaled by
                    // GiftModifier and floored. The integer bonus then adds appendPercent: for
                    // example, 7 with 25 percent gives 7 + 175/100 = 8. The result is never below
                    // 1.
                    int puzzleCount = Mathf.FloorToInt((rands.Next(upgrade.PuzzlesFrom, upgrade.PuzzlesTo + 1)) * upgrade.GiftModifier);

                    if (appendPercent > 0)
                        puzzleCount = puzzleCount + ((puzzleCount * appendPercent) / 100);

                    puzzleCount = Mathf.Max(puzzleCount, 1);

                    items.Add(new PokemonStockItemInfo { Type = pokemon.Type, Count = puzzleCount });
                }
                else
                {
                    i--;
                }
            }

            return items;
        }

        /// <summary>
        /// Fills the fixed shop sections of a new deals record (gem purchases, bomb packs, coin
        /// packs and three tokens), then uses DayIndex-seeded generators to choose which item in
        /// each section gets a special price. Each choice uses its own seed multiplier, so the
        /// choices do not move together.
        /// </summary>
        private static void SetPurchases(DailyDealsInfo deals)
        {
            deals.Cristalls.Add(new PokemonStockItemInfo { Purchase = PurchaseType.gems100, GetPrice = new Price(CurrencyType.Sapphire, 100), Price = new Price(CurrencyType.Real) });
            deals.Cristalls.Add(new PokemonStockItemInfo { Purchase = PurchaseType.gems300, GetPrice = new Price(CurrencyType.Sapphire, 300), Price = new Price(CurrencyType.Real) });
            deals.Cristalls.Add(new PokemonStockItemInfo { Purchase = PurchaseType.gems500, GetPrice = new Price(CurrencyType.Sapphire, 500), Price = new Price(CurrencyType.Real) });
            deals.Cristalls.Add(new PokemonStockItemInfo { Purchase = PurchaseType.gems900, GetPrice = new Price(CurrencyType.Sapphire, 900), Price = new Price(CurrencyType.Real) });
            deals.Cristalls.Add(new PokemonStockItemInfo { Purchase = PurchaseType.gems2000, GetPrice = new Price(CurrencyType.Sapphire, 2000), Price = new Price(CurrencyType.Real) });
            deals.Cristalls.Add(new PokemonStockItemInfo { Purchase = PurchaseType.gems5000, GetPrice = new Price(CurrencyType.Sapphire, 5000), Price = new Price(CurrencyType.Real) });

            deals.Bombs.Add(new PokemonStockItemInfo { Sprite = SpriteType.BombPack, GetPrice = new Price(CurrencyType.Bomb, 5), Price = new Price(CurrencyType.Sapphire, 100) });
            deals.Bombs.Add(new PokemonStockItemInfo { Sprite = SpriteType.BombPack, GetPrice = new Price(CurrencyType.Bomb, 10), Price = new Price(CurrencyType.Sapphire, 200) });
            deals.Bombs.Add(new PokemonStockItemInfo { Sprite = SpriteType.BombPack, GetPrice = new Price(CurrencyType.Bomb, 30), Price = new Price(CurrencyType.Sapphire, 600) });

            // One of the three bomb packs is repriced from sapphires to coins at 50 coins per
            // sapphire. For example, the 200-sapphire pack becomes 10000 coins.
            System.Random random = new System.Random(deals.DayIndex * 32);
            int index = random.Next(0, 3);
            PokemonStockItemInfo changed = deals.Bombs[index];
            changed.Price = new Price(CurrencyType.Coins, Convert.ToInt32(changed.Price.Value * 50));

            deals.Coins.AddRange(new PokemonStockItemInfo[] { new PokemonStockItemInfo { Sprite = SpriteType.Coins1500, Price = new Price { Type = CurrencyType.Sapphire, Value = 30 }, GetPrice = new Price { Type = CurrencyType.Coins, Value = 1500 } }, 
                                                               new PokemonStockItemInfo { Sprite = SpriteType.Coins3000, Price = new Price { Type = CurrencyType.Sapphire, Value = 150 }, GetPrice = new Price { Type = CurrencyType.Coins, Value = 7500 } }, 
                                                               new PokemonStockItemInfo { Sprite = SpriteType.Coins9000, Price = new Price { Type = CurrencyType.Sapphire, Value = 300 }, GetPrice = new Price { Type = CurrencyType.Coins, Value = 15000 } }, 
                                                               new PokemonStockItemInfo { Sprite = SpriteType.Coins15000, Price = new Price { Type = CurrencyType.Sapphire, Value = 900 }, GetPrice = new Price { Type = CurrencyType.Coins, Value = 45000 } }, 
                                                               new PokemonStockItemInfo { Sprite = SpriteType.Coins19500, Price = new Price { Type = CurrencyType.Sapphire, Value = 2000 }, GetPrice = new Price { Type = CurrencyType.Coins, Value = 100000 } }, 
                                                               new PokemonStockItemInfo { Sprite = SpriteType.Coins100000, Price = new Price { Type = CurrencyType.Sapphire, Value = 5000 }, GetPrice = new Price { Type = CurrencyType.Coins, Value = 250000 } }});

            // The tokens are levels 1 to 3. The one at coinsTokenIndex is priced in coins
            // (TokenPrice) and the other two in sapphires (TokenCristallPrice), both read from the
            // upgrade row for that level.
            random = new System.Random(deals.DayIndex * 72);
            int coinsTokenIndex = random.Next(0, 3);

            for (int i = 0; i < 3; i++)
            {
                int level = i + 1;

                CurrencyType type = CurrencyTypeHelper.GetRune(level);

                Price price;
                if (i == coinsTokenIndex)//Coins
                    price = new Price { Type = CurrencyType.Coins, Value = DataBase.GetUpgrades().GetById(level).TokenPrice };
                else
                    price = new Price { Type = CurrencyType.Sapphire, Value = DataBase.GetUpgrades().GetById(level).TokenCristallPrice };

                deals.Tokens.Add(new PokemonStockItemInfo { Sprite = CurrencyTypeHelper.ToBigSpriteType(type), Price = price, GetPrice = new Price { Type = type, Value = 1 } });
            }

            // Sprites are set before the discount conversion below, so the item with the
            // discounted purchase keeps the sprite of its base purchase.
            for (int i = 0; i < deals.Cristalls.Count; i++)
            {
                deals.Cristalls[i].Sprite = PurchaseHelper.GetPurchaseSprite(deals.Cristalls[i].Purchase);
            }

            // One gem purchase, chosen by the day, is replaced with its discounted purchase
            // variant.
            int expensive = new System.Random(deals.DayIndex * 3).Next(0, deals.Cristalls.Count);
            deals.Cristalls[expensive].Purchase = PurchaseHelper.ConvertPurchaseToDiscount(deals.Cristalls[expensive].Purchase);

            System.Random skidkaOnCoins = new System.Random(deals.DayIndex * 12);
            // Rolls 0 to 99 for the size of the coin pack discount: 98 and up gives 80 percent (2
            // in 100), 95 to 97 gives 60, 90 to 94 gives 40, and everything else gives 20. So at
            // least one coin pack is always discounted.
            int skidkaOnCoinsRand = skidkaOnCoins.Next(0, 100);
            int skidkaOnCoinsDiscount = 0;
            if (skidkaOnCoinsRand >= 98)
                skidkaOnCoinsDiscount = 80;
            else if (skidkaOnCoinsRand >= 95)
                skidkaOnCoinsDiscount = 60;
            else if (skidkaOnCoinsRand >= 90)
                skidkaOnCoinsDiscount = 40;
            else
                skidkaOnCoinsDiscount = 20;

            // The next draw from the same generator picks which coin pack gets the discount.
            deals.Coins[skidkaOnCoins.Next(0, deals.Coins.Count)].Price.Discount = skidkaOnCoinsDiscount;

            // Same tiered discount as for coins, with its own seed, applied to one of the three
            // tokens.
            System.Random skidkaOnTokens = new System.Random(deals.DayIndex * 67);
            int skidkaOnTokensRand = skidkaOnTokens.Next(0, 100);
            int skidkaOnTokensDiscount = 0;
            if (skidkaOnTokensRand >= 98)
                skidkaOnTokensDiscount = 80;
            else if (skidkaOnTokensRand >= 95)
                skidkaOnTokensDiscount = 60;
            else if (skidkaOnTokensRand >= 90)
                skidkaOnTokensDiscount = 40;
            else
                skidkaOnTokensDiscount = 20;

            deals.Tokens[skidkaOnTokens.Next(0, deals.Tokens.Count)].Price.Discount = skidkaOnTokensDiscount;
        }

        /// <summary>
        /// Adds a single level-0 token priced in coins at the TokenPrice of upgrade row 0. It is
        /// marked with PokemonType.None, so GetDailyDeals never removes it as a maxed creature
        /// deal.
        /// </summary>
        private static void AppendSellTokenToList(List<PokemonStockItemInfo> items, int seed)
        {
            CurrencyType tokenType = CurrencyType.Rune0;
            UpgradeContract contract = DataBase.GetUpgrades().GetById(GetTokenLevel(tokenType));
            items.Add(new PokemonStockItemInfo
            {
                Count = 1,
                GetPrice = new Price(tokenType, 1),
                Price = new Price(CurrencyType.Coins, contract.TokenPrice),
                Sprite = CurrencyTypeHelper.ToBigSpriteType(tokenType),
                Type = PokemonType.None
            });
        }

        /// <summary>
        /// Fills items up to maxCount with gifts, using up to 30 random tries and at most one
        /// Rune0, one sapphire and one coin gift. A roll falls through the tiers below until it
        /// finds a gift type not already in the list. Any slots still empty after the tries are
        /// filled with small sapphire gifts, which can repeat. Items without a GetPrice, such as
        /// creature rewards, still count toward maxCount.
        /// </summary>
        private static void AppendGiftsToList(List<PokemonStockItemInfo> items, int appendCoinsPercent, int appendSaphires, bool isForce, int seed, int maxCount)
        {
            System.Random random = new System.Random(seed);

            int attempts = 30;
            // Forced generation halves the gift amounts through integer division by 2.
            int percentDecrement = 1;
            if (isForce == true)
                percentDecrement = 2;
            while (items.Count < maxCount && attempts > 0)
            {
                attempts--;
                int next = random.Next(0, 100);
                if (next >= 95)
                {
                    if (!items.Exists(p => p.GetPrice != null && p.GetPrice.Type == CurrencyType.Rune0))
                    {
                        items.Add(new PokemonStockItemInfo { Sprite = SpriteType.Rune0_big, GetPrice = new Price(CurrencyType.Rune0, 1) });
                        continue;
                    }
                }

                // Larger sapphire gift: Next(3, 5) is 3 or 4, times 3 gives 9 or 12. When forced,
                // 4*3/2 = 6 and 3*3/2 = 4. Either way the floor is 3, and appendSaphires is added
                // on top.
                if (next >= 90)
                {
                    if (!items.Exists(p => p.GetPrice != null && p.GetPrice.Type == CurrencyType.Sapphire))
                    {
                        int count = random.Next(3, 5);
                        count = Mathf.Max(3, count * 3 / percentDecrement) + appendSaphires;
                        items.Add(new PokemonStockItemInfo { Sprite = SpriteType.Gems100, GetPrice = new Price(CurrencyType.Sapphire, count) });
                        continue;
                    }
                }

                // Smaller sapphire gift: 1 or 2 times 3 gives 3 or 6. When forced, 1*3/2 = 1 is
                // raised to the floor of 3.
                if (next >= 80)
                {
                    if (!items.Exists(p => p.GetPrice != null && p.GetPrice.Type == CurrencyType.Sapphire))
                    {
                        int count = random.Next(1, 3);
                        count = Mathf.Max(3, count * 3 / percentDecrement) + appendSaphires;
                        items.Add(new PokemonStockItemInfo { Sprite = SpriteType.Gems100, GetPrice = new Price(CurrencyType.Sapphire, count) });
                        continue;
                    }
                }

                // Larger coin gift: 3 or 4 times 300 gives 900 or 1200 (450 or 600 when forced).
                // appendCoinsPercent is added with integer math, so 1200 at 10 percent gives 1320,
                // and the total is never below 300.
                if (next >= 60)
                {
                    if (!items.Exists(p => p.GetPrice != null && p.GetPrice.Type == CurrencyType.Coins))
                    {
                        int count = random.Next(3, 5) * 300 / percentDecrement;
                        items.Add(new PokemonStockItemInfo { Sprite = SpriteType.Coins3000, GetPrice = new Price(CurrencyType.Coins, Mathf.Max(300, count + ((count * appendCoinsPercent) / 100))) });
                        continue;
                    }
                }

                // Rolls below 60, and higher rolls whose gift types are already taken, land here.
                // This only adds something if no coin gift exists yet, so such a roll can pass
                // without adding anything.
                if (!items.Exists(p => p.GetPrice != null && p.GetPrice.Type == CurrencyType.Coins))
                {
                    int count = random.Next(1, 3) * 300 / percentDecrement;
                    items.Add(new PokemonStockItemInfo { Sprite = SpriteType.Coins3000, GetPrice = new Price(CurrencyType.Coins, Mathf.Max(300, count + ((count * appendCoinsPercent) / 100))) });
                }
            }

            // Padding after the tries runs out uses the same random stream but ignores the
            // one-gift-per-type rule.
            while (items.Count < maxCount)
            {
                int count = random.Next(1, 3);
                count = Mathf.Max(3, count * 3 / percentDecrement) + appendSaphires;
                items.Add(new PokemonStockItemInfo { Sprite = SpriteType.Gems100, GetPrice = new Price(CurrencyType.Sapphire, count) });
            }
        }

        /// <summary>
        /// The chest's reward list: one or two creature rewards, boosted by the StarsChestPuzzles
        /// skill, then gifts up to three items in total, boosted by the coin and sapphire chest
        /// skills. Seeding with the chest Index means the rewards stay the same until
        /// SetNextStarsChest moves the index on.
        /// </summary>
        public static List<PokemonStockItemInfo> GetChestStockItems()
        {
            int seed = PokemonTool.StarsChest.GetValue().Index;

            List<PokemonStockItemInfo> items = PokemonTool.GetChestPokemons(seed, PokemonTool.GetCurrentLevelSkillValue(PokemonType.StarsChestPuzzles));
            PokemonTool.AppendGiftsToList(items, PokemonTool.GetCurrentLevelSkillValue(PokemonType.StarsChestCoins), PokemonTool.GetCurrentLevelSkillValue(PokemonType.StarsChestSaphires), false, seed, 3);

            return items;
        }

        /// <summary>
        /// Counts leading UnlockStages entries below the first unplayed level (one-based), which
        /// gives between 0 and 9 deal slots. The loop stops at the first threshold not passed.
        /// </summary>
        public static int GetMaxPokemonStockItemsCount()
        {
            int maxCount = 0;
            int level = GamePrefs.GetFirstNotPlayedLevel(GamePrefs.GetLevels()) + 1;
            for (int i = 0; i < UnlockStages.Length; i++)
            {
                if (UnlockStages[i] < level)
                    maxCount = i + 1;
                else
                    break;
            }
            return maxCount;
        }

        /// <summary>
        /// Integer math caps the need at 218/9*2-2 = 24*2-2 = 46. Below the cap the need is 24 plus
        /// page*16/10: page 5 needs 24+8 = 32, and from page 14 on (24+22 = 46) the cap applies.
        /// </summary>
        public static int GetNeedStarsCount(int page)
        {
            return Math.Min(218 / 9 * 2 - 2, 24 + page * 16 / 10);
        }

        /// <summary>
        /// Returns the current daily deals and first removes creature deals whose type has reached
        /// the max upgrade level. It rebuilds the whole set when the deals have expired, when the
        /// list is empty, or when force is true. Otherwise it only tops up the list when the slot
        /// count has grown since the last build.
        /// </summary>
        public static DailyDealsInfo GetDailyDeals(bool force = false)
        {
            DailyDealsInfo deals = DailyDeals.GetValue();

            // Non-creature items carry PokemonType.None and are skipped. After RemoveAt, i-- keeps
            // the loop from skipping the next element.
            for (int i = 0; i < deals.PokemonDeals.Count; i++)
            {
                PokemonStockItemInfo deal = deals.PokemonDeals[i];
                if (deal.Type == PokemonType.None)
                    continue;
                if (PokemonTool.IsMaxUpgradeLevel(deal.Type))
                {
                    deals.PokemonDeals.RemoveAt(i);
                    i--;
                }
            }

            if (DateTime.Now >= deals.ExpiredTime || deals.PokemonDeals.Count == 0 || force)
            {
                // DayIndex seeds every generator used below, so raising it first is what makes the
                // new set differ from the old one.
                deals.DayIndex++;
                deals.ExpiredTime = DateTime.Now.AddHours(DaylyDealsHours);

                deals.Clear();
                SetPurchases(deals);

                // Each forced refresh raises Price by 500 over the last one. A normal regeneration
                // resets it to 1500.
                if (force)
                    deals.Price += 500;
                else
                    deals.Price = 1500;

                List<PokemonContract> pokemonList = LinqTool.Where(DataBase.GetPokemons().GetValues(), p => IsUpgradable(p.Type));

                int maxPokemonCount = PokemonTool.GetMaxPokemonStockItemsCount();

                // The very first set (DayIndex 1) gets the tutorial gift in place of a random
                // gift. Later sets get exactly one random gift (maxCount 1).
                if (deals.DayIndex == 1)
                {
                    deals.AppendTutorialFirstGift();
                }
                else
                {
                    AppendGiftsToList(deals.PokemonDeals, 0, 0, force, deals.DayIndex, 1);
                }

                // Worked case with 5 slots, when the pinguine tutorial does not apply: a gift and
                // the laser tutorial item make 2 and slots drop to 4; the sell token makes 3;
                // AppendPokemons adds 4-3 = 1; FillStockItems then pads back to the real maximum
                // of 5. So the laser item costs one creature deal, not one filler.
                if (deals.PokemonDeals.Count < maxPokemonCount)
                {
                    if (deals.IsTutorialLaserAim())
                    {
                        deals.AppendTutorialLaserAim();
                        maxPokemonCount--;
                    }

                    if (deals.PokemonDeals.Count < maxPokemonCount)
                    {
                        if (deals.IsTutorialPinguine())
                        {
                            deals.AppendTutorialPinguine();
                        }
                        else
                        {
                            PokemonTool.AppendSellTokenToList(deals.PokemonDeals, deals.DayIndex);
                        }
                    }
                }

                // A count of zero or less adds nothing. UnlookedDealsCount is set before
                // FillStockItems, so filler items are not counted as unlooked.
                PokemonTool.AppendPokemons(deals, pokemonList, maxPokemonCount - deals.PokemonDeals.Count);
                UnlookedDealsCount.SetValue(deals.PokemonDeals.Count);
                PokemonTool.FillStockItems(deals);
                DailyDeals.Submit();
            }
            else
            {
                // Top-up path for a set that is still valid, for example when the player has
                // passed another UnlockStages threshold. Only the items added here are added to
                // the unlooked count, and the record is submitted only if something could be
                // added.
                int maxPokemonCount = PokemonTool.GetMaxPokemonStockItemsCount();
                if (deals.PokemonDeals.Count < maxPokemonCount)
                {
                    int beginCount = deals.PokemonDeals.Count;
                    if (deals.IsTutorialLaserAim())
                        deals.AppendTutorialLaserAim();

                    if (deals.PokemonDeals.Count < maxPokemonCount)
                        if (deals.IsTutorialPinguine())
                            deals.AppendTutorialPinguine();

                    if (maxPokemonCount > deals.PokemonDeals.Count)
                    {
                        List<PokemonContract> pokemonList = LinqTool.Where(DataBase.GetPokemons().GetValues(), p => IsUpgradable(p.Type));
                        PokemonTool.AppendPokemons(deals, pokemonList, maxPokemonCount - deals.PokemonDeals.Count);
                    }

                    UnlookedDealsCount.AppendValue(deals.PokemonDeals.Count - beginCount);
                    PokemonTool.FillStockItems(deals);
                    DailyDeals.Submit();
                }
            }

            return deals;
        }

        /// <summary>
        /// Pads the deals with filler items up to the slot count, drawing one of five kinds each
        /// time: two bomb packs priced in coins, or coin packs bought for 10, 15 or 20 sapphires.
        /// The generator is seeded by DayIndex, so a given day always pads in the same order.
        /// </summary>
        private static void FillStockItems(DailyDealsInfo deals)
        {
            int maxPokemonCount = PokemonTool.GetMaxPokemonStockItemsCount();
            if (deals.PokemonDeals.Count >= maxPokemonCount)
                return;

            System.Random random = new System.Random(deals.DayIndex);
            
            while (deals.PokemonDeals.Count < maxPokemonCount)
            {
                switch (random.Next(0, 5))
                {
                    case 0:
                        deals.PokemonDeals.Add(new PokemonStockItemInfo { Sprite = SpriteType.BombPack, GetPrice = new Price(CurrencyType.Bomb, 5), Price = new Price(CurrencyType.Coins, 5000) });
                        break;
                    case 1:
                        deals.PokemonDeals.Add(new PokemonStockItemInfo { Sprite = SpriteType.BombPack, GetPrice = new Price(CurrencyType.Bomb, 10), Price = new Price(CurrencyType.Coins, 10000) });
                        break;
                    case 2:
                        AppendCoinsPurchaseToItems(deals.PokemonDeals, 10);
                        break;
                    case 3:
                        AppendCoinsPurchaseToItems(deals.PokemonDeals, 15);
                        break;
                    case 4:
                        AppendCoinsPurchaseToItems(deals.PokemonDeals, 20);
                        break;
                }
            }
        }

        /// <summary>
        /// The coin pack gives 50 coins per sapphire, so a price of 10 gives 500 coins.
        /// </summary>
        private static void AppendCoinsPurchaseToItems(List<PokemonStockItemInfo> items, int gemsPrice)
        {
            items.Add(new PokemonStockItemInfo
            {
                Sprite = SpriteType.Coins1500,
                Price = new Price { Type = CurrencyType.Sapphire, Value = gemsPrice},
                GetPrice = new Price { Type = CurrencyType.Coins, Value = gemsPrice * 50 }
            });
        }

        /// <summary>
        /// Adds up to maxPokemonCount creature puzzle deals. Each random choice has its own
        /// generator derived from DayIndex, so the picks, amounts, currencies and discounts can be
        /// reproduced for that day. An empty pool or a count of zero or less adds nothing.
        /// </summary>
        private static void AppendPokemons(DailyDealsInfo deals, List<PokemonContract> pokemons, int maxPokemonCount)
        {
            if (pokemons.Count == 0)
                return;

            RandomConvergent<PokemonContract> pokemonRand = new RandomConvergent<PokemonContract>(pokemons, deals.DayIndex * 2);
            System.Random pokemonRussianRand = new System.Random(deals.DayIndex * 45);
            System.Random saleOnPokemonRand = new System.Random(deals.DayIndex);
            System.Random puzzlesCountRand = new System.Random(deals.DayIndex + 100);

            for (int i = 0; i < maxPokemonCount; i++)
            {
                if (pokemonRand.IsEof())
                    pokemonRand.Reset();

                PokemonContract pokemon = pokemonRand.Next();
                UpgradeContract currentUpgrade = GetCurrentUpgradeContract(pokemon.Type);

                // The puzzle amount is drawn inclusively between PuzzlesFrom and PuzzlesTo of the
                // creature's current upgrade row.
                int puzzleCount = puzzlesCountRand.Next(currentUpgrade.PuzzlesFrom, currentUpgrade.PuzzlesTo + 1);

                // During the first three days (DayIndex below 4) every creature deal is priced in
                // coins. After that, roughly one deal in three is, when Next(0, 3) returns 2. Coin
                // price is the amount times PuzzleCoinsPrice, without a discount.
                if (deals.DayIndex < 4 || pokemonRussianRand.Next(0, 3) == 2)
                {
                    deals.PokemonDeals.Add(new PokemonStockItemInfo { Count = puzzleCount, Price = new Price(CurrencyType.Coins, puzzleCount * currentUpgrade.PuzzleCoinsPrice), Type = pokemon.Type });
                    continue;
                }

                // Tiered sapphire discount: 98 and up gives 80 percent, 95 to 97 gives 60, 90 to
                // 94 gives 40, 80 to 89 gives 20, and otherwise no discount.
                int saleOnPokemons = saleOnPokemonRand.Next(0, 100);
                int discountValue = 0;

                if (saleOnPokemons >= 98)
                    discountValue = 80;
                else if (saleOnPokemons >= 95)
                    discountValue = 60;
                else if (saleOnPokemons >= 90)
                    discountValue = 40;
                else if (saleOnPokemons >= 80 || deals.DayIndex < 2)
                    discountValue = 20;

                // The PuzzlesPrice skill acts as a minimum discount. At level 0 it is 5, so a deal
                // with no tier discount still gets 5 percent. At level -1 it is -5 and is ignored
                // by the check below.
                int globalDiscount = PokemonTool.GetCurrentLevelSkillValue(PokemonType.PuzzlesPrice);
                if (globalDiscount > 0)
                {
                    discountValue = Mathf.Max(globalDiscount, discountValue);
                }

                deals.PokemonDeals.Add(new PokemonStockItemInfo
                {
                    Count = puzzleCount,
                    Price = new Price(CurrencyType.Sapphire, Convert.ToInt32(puzzleCount * currentUpgrade.PuzzleCristallPrice), discountValue),
                    Type = pokemon.Type
                });
            }
        }

        /// <summary>
        /// Unlocks stage-bound creatures: for each stage row, if the level byte at index Stage-1 is
        /// above zero and the type has not been found, UpgradePokemon gives it its first level.
        /// Types that are already found are not upgraded again here.
        /// </summary>
        public static void CheckPokemonStages(byte[] levels = null)
        {
            if (levels == null)
                levels = GamePrefs.GetLevels();

            IList<PokemonContract> stages = DataBase.GetPokemonStages().GetValues();

            for (int i = 0; i < stages.Count; i++)
            {
                PokemonContract stage = stages[i];

                if ((levels[stage.Stage - 1] > 0))
                {
                    if (PokemonTool.UpgradeLevel.GetValue(stage.Type) < 0)
                        PokemonTool.UpgradePokemon(stage.Type);
                }
            }
        }

        /// <summary>
        /// Unlocks page-bound creatures whose page star total meets the row's StarCount.
        /// Stage-bound creatures are checked first. By default the page is the one holding the
        /// first unplayed level.
        /// </summary>
        public static void CheckPokemonsPage(int pageIndex = -1, byte[] levels = null)
        {
            if (levels == null)
                levels = GamePrefs.GetLevels();
            if (pageIndex == -1)
                pageIndex = GamePrefs.GetFirstNotPlayedLevel(levels) / GamePrefs.LevelsPerPage;

            CheckPokemonStages(levels);

            IList<PokemonContract> pages = DataBase.GetPokemonPages().GetValues();

            int beginInnerPage = GamePrefs.BeginPokemonPage;

            for (int i = 0; i < pages.Count; i++)
            {
                PokemonContract page = pages[i];

                // Converts the row's stage into a page shifted by BeginPokemonPage; for example,
                // Stage = 2*LevelsPerPage maps to page 1 + BeginPokemonPage. The break below
                // assumes the rows are in ascending page order, because later rows are never
                // checked once one is past pageIndex.
                int currentPage = (page.Stage / GamePrefs.LevelsPerPage - 1) + beginInnerPage;
                if (currentPage > pageIndex)
                {
                    break;
                }

                if (PokemonTool.UpgradeLevel.GetValue(page.Type) != -1)
                    continue;

                int currentStars = GamePrefs.GetPageStarsCount(levels, currentPage);

                if (currentStars >= page.StarCount)
                    PokemonTool.UpgradePokemon(page.Type);
            }
        }

        /// <summary>
        /// Adds puzzles to the stored count and reports the gain with the affiliation as its
        /// source.
        /// </summary>
        public static void AppendPuzzles(Affilation afillation, PokemonType type, int count)
        {
            PokemonTool.Puzzles.AppendValue(type, count);
            FirebaseTool.OnEarnVirtualCurrency(afillation, type.ToString(), count);
        }

        /// <summary>
        /// Mathf.Abs makes the amount always a spend: passing -5 or 5 both remove 5 puzzles and
        /// report 5.
        /// </summary>
        public static void SpendPuzzles(string itemName, PokemonType type, int count)
        {
            count = Mathf.Abs(count);
            PokemonTool.Puzzles.AppendValue(type, count * -1);
            FirebaseTool.OnSpendVirtualCurrency(itemName, type.ToString(), count);
        }

        /// <summary>
        /// The first call for an unfound type sets its level to MaxUpradeLevel minus the creature's
        /// MaxLevel, so every type finishes at the same cap whatever its number of levels. For
        /// example, with a cap of 4 and MaxLevel 2 it starts at 2 and can rise to 3 and 4. Later
        /// calls add one level, and Hearts also refills all hearts. Creature buttons are notified
        /// in both cases.
        /// </summary>
        public static void UpgradePokemon(PokemonType type)
        {
            int currentLevel = PokemonTool.UpgradeLevel.GetValue(type);
            if (currentLevel < 0)
            {
                PokemonTool.UpgradeLevel.SetValue(type, DataBase.MaxUpradeLevel - DataBase.GetPokemons().GetById(type).MaxLevel);
                if (FrameCanvasSystem.Instanse != null)
                    FrameCanvasSystem.Instanse.ShowFoundedPokemonFrame(type);
            }
            else
            {
                PokemonTool.UpgradeLevel.AppendValue(type, 1);
                if (type == PokemonType.Hearts)
                    GamePrefs.RestoreAllHearts();
            }
            PokemonButton.OnPokemonChanged();
        }

        /// <summary>
        /// False when there is no upgrade row for the current level. Otherwise true once the stored
        /// puzzles reach that row's PuzzleCount.
        /// </summary>
        public static bool IsReadyForUpgrade(PokemonType type)
        {
            UpgradeContract upgrade = GetCurrentUpgradeContract(type);

            if (upgrade == null)
                return false;

            return PokemonTool.Puzzles.GetValue(type) >= upgrade.PuzzleCount;
        }

        /// <summary>
        /// True only for found types below the cap, which is the pool the chest rewards and
        /// creature deals draw from.
        /// </summary>
        public static bool IsUpgradable(PokemonType type)
        {
            int level = PokemonTool.UpgradeLevel.GetValue(type);
            return level >= 0 && level < DataBase.MaxUpradeLevel;
        }

        public static bool IsMaxUpgradeLevel(PokemonType type)
        {
            int level = PokemonTool.UpgradeLevel.GetValue(type);
            return level >= DataBase.MaxUpradeLevel;
        }

        /// <summary>
        /// Maps the token currencies Rune0 to Rune3 onto upgrade row levels 0 to 3. Any other
        /// currency throws.
        /// </summary>
        private static int GetTokenLevel(CurrencyType tokenType)
        {
            switch (tokenType)
            {
                case CurrencyType.Rune0: return 0;
                case CurrencyType.Rune1: return 1;
                case CurrencyType.Rune2: return 2;
                case CurrencyType.Rune3: return 3;
                default: throw new NotSupportedException(tokenType.ToString());
            }
        }

        /// <summary>
        /// Upgrade rows are keyed by level. A level without a row returns null, which callers such
        /// as IsReadyForUpgrade must handle.
        /// </summary>
        public static UpgradeContract GetCurrentUpgradeContract(PokemonType type)
        {
            int currentLevel = PokemonTool.UpgradeLevel.GetValue(type);

            if (DataBase.GetUpgrades().IsExists(currentLevel) == false)
                return null;//Max level

            return DataBase.GetUpgrades().GetById(currentLevel);
        }

        public static int GetCurrentLevelSkillValue(PokemonType type)
        {
            return GetSkillValue(type, PokemonTool.UpgradeLevel.GetValue(type));
        }

        /// <summary>
        /// Formats a skill value for display: percentages, "00:" plus two digits (a value of 5
        /// shows as "00:05"), currency strings, or time strings, depending on type. The value is
        /// then colored (RGB 0,250,255 for the current level, green for the next) and placed into
        /// the translated current-level or next-level template through its {0} slot.
        /// </summary>
        public static string GetSkillValueString(PokemonType type, int level, bool isCurrentLevel = true)
        {
            string value = string.Empty;
            switch (type)
            {
                case PokemonType.MultiColor:
                    value = string.Format("{0}%", GetSkillValue(type, level).ToString());
                    break;
                case PokemonType.GiftSpeed:
                    value = string.Format("-{0}%", GetSkillValue(type, level).ToString());
                    break;
                case PokemonType.GiftCoins:
                case PokemonType.Score:
                case PokemonType.GiftPuzzles:
                case PokemonType.StarsChestCoins:
                case PokemonType.Combinator:
                case PokemonType.StarsChestPuzzles:
                case PokemonType.Demoman:
                case PokemonType.PuzzlesPrice:
                    value = string.Format("+{0}%", GetSkillValue(type, level).ToString());
                    break;
                case PokemonType.LaserAim:
                case PokemonType.GameTime:
                case PokemonType.Helper:
                    value = string.Format("00:{0}", GetSkillValue(type, level).ToString("D2"));
                    break;
                case PokemonType.GiftSapphires:
                case PokemonType.StarsChestSaphires:
                    value = CurrencyTool.GetCurrencyString(CurrencyType.Sapphire, GetSkillValue(type, level), false);
                    break;
                case PokemonType.Hearts:
                    value = CurrencyTool.GetCurrencyString(CurrencyType.Hearts, GetSkillValue(type, level), false);
                    break;
                case PokemonType.Quests:
                case PokemonType.StarsChestTime:
                    value = QuestPrefs.GetTime(GetSkillValue(type, level));
                    break;
                case PokemonType.Restore:
                    value = QuestPrefs.GetMinutesTime(GetSkillValue(type, level));
                    break;
                default:
                    value = GetSkillValue(type, level).ToString();
                    break;

            }
            if (isCurrentLevel)
                value = string.Format("<color={0}>{1}</color>", GlobalTool.ConvertToHex(GlobalTool.ConvertToColor(0, 250, 255)), value);
            else
                value = string.Format("<color={0}>{1}</color>", GlobalTool.ConvertToHex(Color.green), value);

            if (isCurrentLevel)
                value = string.Format(TranslateHelper.GetTextValue(LanguageItemType.Pokemon_CurrentLevel), value);
            else
                value = string.Format(TranslateHelper.GetTextValue(LanguageItemType.Pokemon_NextLevel), value);
            return value;
        }

        /// <summary>
        /// Linear skill formula per type, with fixed fallbacks for levels below 0 on most types.
        /// For example, Quests at level 2 gives 10800 - 3600 = 7200, Restore at level 3 gives 2100
        /// - 900 = 1200, Helper at level 2 gives 9, and Hearts at -1 gives Max(4, 3) = 4.
        /// Level-milestone types return 0, and any type not listed throws NotSupportedException.
        /// </summary>
        public static int GetSkillValue(PokemonType type, int level)
        {
            switch (type)
            {
                case PokemonType.LaserAim: return 10 + Mathf.Max(0, level) * 5;
                case PokemonType.BallSwitcher:
                    {
                        if (level < 0)
                            return 0;
                        return 3 + level * 2;
                    }
                case PokemonType.FireBoom: return Mathf.Max(1, level + 1);
                case PokemonType.Hearts: return Mathf.Max(4, 4 + level);
                case PokemonType.ChainLightning: return Mathf.Max(7, 7 + level * 2);
                case PokemonType.Helper:
                    {
                        if (level < 0)
                            return 15;
                        return 15 - level * 3;
                    }
                case PokemonType.MultiColor:
                    {
                        if (level < 0)
                            return 0;
                        return 20 + level * 20;
                    }
                case PokemonType.GiftCoins:
                case PokemonType.StarsChestCoins:
                    {
                        if (level < 0)
                            return 0;
                        return 10 + level * 20;
                    }
                case PokemonType.Score:
                    {
                        if (level < 0)
                            return 0;
                        return 10 + level * 10;
                    }
                case PokemonType.GameTime:
                    {
                        if (level < 0)
                            return 0;
                        return 10 + level * 5;
                    }
                case PokemonType.GiftSapphires:
                case PokemonType.StarsChestSaphires:
                    {
                        if (level < 0)
                            return 0;
                        return 1 + level * 2;
                    }
                case PokemonType.Quests:
                    {
                        if (level < 0)
                            return 10800;
                        return 10800 - level * 30 * 60;
                    }
                case PokemonType.GiftSpeed:
                    {
                        if (level < 0)
                            return 0;
                        return 10 + (level * 10);
                    }
                case PokemonType.Restore:
                    {
                        if (level < 0)
                            return 2100;
                        return 2100 - level * 5 * 60;
                    }
                case PokemonType.Combinator:
                case PokemonType.Demoman:
                    {
                        if (level < 0)
                            return 0;
                        return 10 + level * 10;
                    }
                case PokemonType.GiftPuzzles:
                case PokemonType.StarsChestPuzzles:
                case PokemonType.PuzzlesPrice:
                    {
                        // These three types have no guard for negative levels: level -1 gives 5 -
                        // 10 = -5, which callers such as AppendPokemons must treat as no bonus.
                        return 5 + (level) * 10;
                    }
                case PokemonType.StarsChestTime:
                    {
                        return 10800 - (level < 0 ? 0 : level * 30 * 60);
                    }
                case PokemonType.Level50:
                case PokemonType.Level100:
                case PokemonType.Level500:
                case PokemonType.Level1000:
                case PokemonType.Level1500:
                    return 0;
            }
            throw new NotSupportedException(type.ToString());
        }

        /// <summary>
        /// Clamps the level to 0 to 4 and casts it directly to CurrencyType, so the result depends
        /// on the enum's numeric order. Because -1 is the "read stored level" default, an explicit
        /// -1 also reads the stored level instead of clamping -1.
        /// </summary>
        public static CurrencyType GetTokenType(PokemonType type, int currentLevel = -1)
        {
            if (currentLevel == -1)
                currentLevel = PokemonTool.UpgradeLevel.GetValue(type);

            if (currentLevel < 0)
            {
                Debug.Log("Very small level " + currentLevel);
                currentLevel = 0;
            }
            if (currentLevel > 4)
            {
                Debug.Log("Very big level " + currentLevel);
                currentLevel = 4;
            }
            return (CurrencyType)currentLevel;
        }

        /// <summary>
        /// Same clamping as GetTokenType but for the level after the stored one, so an unfound type
        /// (-1) maps to 0.
        /// </summary>
        public static CurrencyType GetNextTokenType(PokemonType type)
        {
            int currentLevel = PokemonTool.UpgradeLevel.GetValue(type) + 1;

            if (currentLevel < 0)
            {
                Debug.Log("Very small level " + currentLevel);
                currentLevel = 0;
            }
            if (currentLevel > 4)
            {
                Debug.Log("Very big level " + currentLevel);
                currentLevel = 4;
            }
            return (CurrencyType)currentLevel;
        }
    }
}
