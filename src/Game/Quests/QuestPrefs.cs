/*
 * Keeps the timed gift cycle, quest-point levels and time formatting helpers, all backed by
 * ObscuredPrefs. The gift cycle has four steps, 0 to 3, stored under "GiftDay", and the time of
 * the last claim is stored under "GiftTime". GetNextGiftDay is the gatekeeper: on a new calendar
 * day it may reset both values, so every gift query calls it first. Gift amounts and waits are
 * scaled by skill values from PokemonTool. The shared QuestsState is loaded lazily and cached for
 * the whole session.
 */
using System;
using System.Collections.Generic;
using Assets.Game.Contracts.Infos;
using Assets.Game.Core;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.GameIntegration.Access.Enums;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

namespace Assets.Game.Quests
{
    public static class QuestPrefs
    {
        /// <summary>
        /// Wait used for any gift day beyond the four listed timers.
        /// </summary>
        public static readonly int DaySeconds = 1*24*60*60;
        public static readonly int FirstGiftSeconds = 15*60;
        public static readonly int SecondGiftSeconds = 30*60;
        public static readonly int ThirdGiftSeconds = 60*60;
        public static readonly int FourGiftSeconds = 6*60*60;
        /// <summary>
        /// Two hours; a claim older than this on an earlier calendar day restarts the gift cycle.
        /// </summary>
        public static readonly int ResetDaySeconds = ThirdGiftSeconds + 60*60;

        /// <summary>
        /// Cached once by GetQuestsState, so every caller shares one QuestsState instance.
        /// </summary>
        private static QuestsState _questState = null;

        public static Affilation GetAffilation()
        {
            // Gift days 0 to 2 map one to one, and any other value falls into the last bucket.
            switch (GetNextGiftDay())
            {
                case 0:
                    return Affilation.GiftDay_0;
                case 1:
                    return Affilation.GiftDay_1;
                case 2:
                    return Affilation.GiftDay_2;
                default:
                    return Affilation.GiftDay_3;
            }
        }

        public static SpriteType GetCurrentGiftSprite()
        {
            switch (GetNextGiftDay())
            {
                case 0:
                    return SpriteType.Gift_1;
                case 1:
                    return SpriteType.Gift_2;
                case 2:
                    return SpriteType.Gift_3;
                default:
                    return SpriteType.Gift_4;
            }
        }

        public static List<PokemonStockItemInfo> GetGifts()
        {
            var giftDay = GetNextGiftDay();

            // The current millisecond, 0 to 999, seeds the chest roll, and one item is requested
            // with the puzzle-gift skill level.
            var result = PokemonTool.GetChestPokemons(DateTime.Now.Millisecond, PokemonTool.GetCurrentLevelSkillValue(PokemonType.GiftPuzzles), 1);

            // If the chest roll yields no item, a coin entry is added here, in addition to the
            // coin entry that is always added below.
            if (result.Count == 0)
            {
                result.Add(new PokemonStockItemInfo()
                {
                    Sprite = SpriteType.Coins1500,
                    GetPrice = new Price(CurrencyType.Coins, GetGiftCoinsCount(giftDay))
                });

            }

                

                result.Add(new PokemonStockItemInfo()
                {
                    Sprite = SpriteType.Coins1500,
                    GetPrice = new Price(CurrencyType.Coins, GetGiftCoinsCount(giftDay))
                });

            // While hearts are needed, the gift refills up to giftDay + 1 hearts but never beyond
            // the maximum. For example, on day 2 with 4 of 5 hearts the gift gives min(3, 1) = 1.
            // Otherwise the gift gives sapphires.
            if (GamePrefs.IsNeedHearts())
                result.Add(new PokemonStockItemInfo()
                {
                    GetPrice = new Price(CurrencyType.Hearts, Mathf.Min(giftDay + 1, GamePrefs.GetMaxHearts() - GamePrefs.GetCurrentHearts()))
                });
            else
                result.Add(new PokemonStockItemInfo()
                {
                    Sprite = SpriteType.Gems100,
                    GetPrice = new Price(CurrencyType.Sapphire, GetSaphiresCoinsCount(giftDay))
                });

            return result;
        }

        static int GetSaphiresCoinsCount(int giftDay)
        {
            // Random.Range with integer bounds excludes the upper bound, so 0 to 3 are added. For
            // example, day 0 gives 3 to 6 before the flat skill bonus.
            var value = 3*(giftDay + 1) + UnityEngine.Random.Range(0, 4);
            value += PokemonTool.GetCurrentLevelSkillValue(PokemonType.GiftSapphires);
            return value;
        }

        static int GetGiftCoinsCount(int giftDay)
        {
            // The skill value acts as a percentage bonus, using integer division. For example, day
            // 1 with a roll of 2 gives 1000 + 100 = 1100, and a 10 percent skill adds 110, for
            // 1210.
            var value = 500*(giftDay + 1) + 50*(UnityEngine.Random.Range(0, 4));
            value += value*PokemonTool.GetCurrentLevelSkillValue(PokemonType.GiftCoins)/100;
            return value;
        }

        static int GetGiftSeconds(int giftDay)
        {
            int result;

            // Timers grow with the gift day: 15 minutes, 30 minutes, 1 hour, then 6 hours.
            switch (giftDay)
            {
                case 0:
                    result = FirstGiftSeconds;
                    break;
                case 1:
                    result = SecondGiftSeconds;
                    break;
                case 2:
                    result = ThirdGiftSeconds;
                    break;
                case 3:
                    result = FourGiftSeconds;
                    break;
                default:
                    result = DaySeconds;
                    break;
            }

            // The gift speed skill cuts the wait by its percentage. For example, 1800 seconds with
            // a skill of 20 becomes 1800 - 360 = 1440.
            result -= result*PokemonTool.GetCurrentLevelSkillValue(PokemonType.GiftSpeed)/100;

            return result;
        }

        public static void OnGiftGet()
        {
            // The day is read before the claim time is overwritten, so any reset inside
            // GetNextGiftDay happens first. The next claim then advances the cycle 0, 1, 2, 3,
            // then back to 0.
            var giftDay = GetNextGiftDay();
            ObscuredPrefs.SetLong("GiftTime", DateTime.Now.Ticks);
            ObscuredPrefs.SetInt("GiftDay", (giftDay + 1)%4);
            ObscuredPrefs.Save();
        }

        public static bool IsGiftNotReady()
        {
            // The wait is measured from the last claim using the timer of the gift now due; the gift
            // day is read first, as it may reset the claim time.
            var giftDay = GetNextGiftDay();
            return (DateTime.Now - GetLastGiftTime()).TotalSeconds < GetGiftSeconds(giftDay);
        }

        public static DateTime GetTimeToGetGift()
        {
            var giftDay = GetNextGiftDay();
            // The gift day is fetched first because it may restamp GiftTime, which GetLastGiftTime
            // then reads.
            return GetLastGiftTime().AddSeconds(GetGiftSeconds(giftDay));
        }

        public static void ApplyGiftTime()
        {
            // Backdates the last claim so the current gift's wait ends about 10 seconds from now.
            ObscuredPrefs.SetLong("GiftTime", DateTime.Now.AddSeconds(GetGiftSeconds(GetNextGiftDay())*-1 + 10).Ticks);
            ObscuredPrefs.Save();
        }

        public static DateTime GetLastGiftTime()
        {
            // On first use the claim time is set to now, so a new player waits the full first
            // timer.
            if (!ObscuredPrefs.HasKey("GiftTime"))
            {
                ObscuredPrefs.SetLong("GiftTime", DateTime.Now.Ticks);
                ObscuredPrefs.Save();
            }

            return new DateTime(ObscuredPrefs.GetLong("GiftTime"));
        }

        public static int GetNextGiftDay()
        {
            var date = GetLastGiftTime();

            // The reset applies only when the calendar date has moved on, either to a later day of
            // the year or to a later year, and the last claim is more than two hours old.
            if (DateTime.Now.DayOfYear > date.DayOfYear || DateTime.Now.Year > date.Year)
            {
                if ((DateTime.Now - date).TotalSeconds > ResetDaySeconds)
                {
                    // A reset restarts the cycle at day 0, stamps the claim time, resets the
                    // modifier percentage and restores all hearts. Each caller of this method may
                    // therefore write prefs.
                    ObscuredPrefs.SetLong("GiftTime", DateTime.Now.Ticks);
                    ObscuredPrefs.SetInt("GiftDay", 0);
                    ObscuredPrefs.Save();
                    GamePrefs.ResetModifierPercent();
                    GamePrefs.RestoreAllHearts();
                }
            }

            return ObscuredPrefs.GetInt("GiftDay", 0);
        }

        public static void AppendQuestsPoints(int questPoint)
        {
            ObscuredPrefs.SetInt("QuestsPoints", GetQuestsPoints() + questPoint);
            ObscuredPrefs.Save();
        }

        public static int GetQuestLevelAllPoints(int levelIndex)
        {
            var points = 0;

            // The sum includes levelIndex itself. For example, level 1 totals 1000 + 1200 = 2200.
            for (var i = 0; i <= levelIndex; i++)
                points += GetQuestLevelPoints(i);

            return points;
        }

        public static int GetQuestLevelPoints(int levelIndex)
        {
            // This computes (i^1.5 + 5) × 2, rounded, times 100. For example, level 0 is 1000,
            // level 1 is 1200, and level 2 is (2.83 + 5) × 2 = 15.66, which rounds to 16, giving
            // 1600.
            return Convert.ToInt32((Math.Pow(levelIndex, 1.5) + 5)*200/100)*100;
        }

        public static int GetQuestLevel(int points)
        {
            var totalPoints = 0;
            var levelPoints = 0;
            int i;

            // Returns the first level whose running total exceeds points. For example, 1500 points
            // stops at i = 1, where the total is 2200. Zero or negative points give 0.
            for (i = 0; i < int.MaxValue; i++)
            {
                levelPoints = GetQuestLevelPoints(i);
                totalPoints += levelPoints;

                if (totalPoints > points)
                    break;
            }

            return i;
        }

        public static void SetShowedQuestsPoints(int points)
        {
            // Stored apart from the earned total under "QuestsPoints", so the two values can
            // differ.
            ObscuredPrefs.SetInt("ShowedQuestsPoints", points);
            ObscuredPrefs.Save();
        }

        public static int GetShowedQuestsPoints()
        {
            return ObscuredPrefs.GetInt("ShowedQuestsPoints", 0);
        }

        public static int GetQuestsPoints()
        {
            return ObscuredPrefs.GetInt("QuestsPoints", 0);
        }

        public static QuestsState GetQuestsState()
        {
            if (_questState == null)
                _questState = QuestsState.Load();

            return _questState;
        }

        public static string GetGiftTime(int giftIndex)
        {
            return GetTime(GetGiftSeconds(giftIndex));
        }

        public static string GetMinutesTime(int totalSeconds)
        {
            // Non-positive input shows zeros. Hours are dropped, so 3725 seconds, which is 1 h 2 m
            // 5 s, shows as "02:05".
            if (totalSeconds <= 0) return "00:00";
            TimeSpan time = TimeSpan.FromSeconds(totalSeconds);
            return string.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);
        }

        public static int GetTotalSeconds(DateTime time1, DateTime time2)
        {
            // The difference is clamped to the int range first, because Convert.ToInt32 throws on
            // values outside it. It rounds the fractional seconds.
            return Convert.ToInt32(Math.Max( Int32.MinValue ,Math.Min(Int32.MaxValue ,(time1 - time2).TotalSeconds)));
        }

        public static string GetTime(int totalSeconds)
        {
            // Days are dropped, so 90000 seconds, which is 1 day and 1 hour, shows as "01:00:00".
            var ts = TimeSpan.FromSeconds(totalSeconds);

            var hours = ts.Hours;
            var minuts = ts.Minutes;
            var seconds = ts.Seconds;

            return string.Format("{0:D2}:{1:D2}:{2:D2}", hours, minuts, seconds);
        }
    }
}
