/*
 * Stores player progress, purchases, timers and settings through ObscuredPrefs, and computes
 * per-level difficulty values from them. Progress is kept as one star byte per level, and scores
 * as a parallel int array. Both arrays are padded or trimmed on read, so indexes 0 to 29999 stay
 * valid. The difficulty methods mix the level index with persisted win and loss counters and
 * random gates. GetCurrentScoreModifier also rewrites ModifierPercent, which OnWinGame resets at
 * each page's first level. Level layouts load lazily into one static list shared by GetLevel,
 * AppendLevel, SchemaCount and SaveLevels.
 */
using Assets.Game.Contracts;
using Assets.Game.Contracts.Infos;
using Assets.Game.Contracts.Serialize;
using Assets.Game.Core.Prefs;
using Assets.Game.Enums;
using Assets.Game.Enviroments;
using Assets.Game.UI.Controls;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using CodeStage.AntiCheat.ObscuredTypes;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

namespace Assets.Game.Tools
{
    public static class GamePrefs
    {
        /// <summary>
        /// Page size used for star totals, page numbers, the 16-slot score-average table and the
        /// early-level thresholds.
        /// </summary>
        public const int LevelsPerPage = 16;
        private const int CheckGameCount = 5;
        /// <summary>
        /// Fixed length of both the star array and the score array; GetFirstNotPlayedLevel and
        /// GetLastNotComplitedLevel return LevelCount - 1 (29999) when they find nothing.
        /// </summary>
        public const ushort LevelCount = 30000;
        private const string LevelsKey = "Levels";
        private const string SelectedLevelKey = "SelectedLevel";
        private const string LanguageKey = "Language";
        private const string SavedGameKey = "SavedGame_3";

        /// <summary>
        /// Cached level layouts, filled from resources on first use by GetLevel, AppendLevel or
        /// SchemaCount; SaveLevels writes this same list back.
        /// </summary>
        private static List<LevelContract> _levels = null;
        /// <summary>
        /// Each random gate below is consulted by exactly one difficulty rule, so changing one
        /// gate's odds affects only that rule.
        /// </summary>
        private static RandomPercent _blackBallsRandom = new RandomPercent(1, 3);
        private static RandomPercent _forceRandom = new RandomPercent(1, 2);
        private static RandomPercent _force2Random = new RandomPercent(1, 3);
        private static RandomPercent _modifierRandom = new RandomPercent(1, 2);
        private static RandomPercent _typesRandom = new RandomPercent(1, 4);
        private static RandomPercent _timeRandom = new RandomPercent(1, 3);

        /// <summary>
        /// Seconds-per-score samples, one slot per position within a page (levelIndex % 16); a
        /// value of 0 means the slot has no sample yet.
        /// </summary>
        private static ArrayPrefs<float> _scoresAverages = new ArrayPrefs<float>("ScoresAverages", LevelsPerPage, 0);

        /// <summary>
        /// Process-lifetime cache of the persisted IsNewPlayer flag, so the level scan behind it
        /// runs at most once per session.
        /// </summary>
        private static bool? _isNewPlayer = null;

        public static bool IsDisabledAds
        {
            get
            {
                return ObscuredPrefs.GetBool("DisableAds", false);
            }
        }

        public static void UpdatePrevVideoShowTime()
        {
            ObscuredPrefs.SetLong("PrevVideShowTime", DateTime.Now.Ticks);
            ObscuredPrefs.Save();
        }

        /// <summary>
        /// On the first call there is no stored value, so the current time is stored and returned;
        /// a fresh install therefore counts as having just shown a video.
        /// </summary>
        public static DateTime GetPrevVideoShowTime()
        {
            var time = ObscuredPrefs.GetLong("PrevVideShowTime", -1);
            if (time == -1)
            {
                UpdatePrevVideoShowTime();
                time = ObscuredPrefs.GetLong("PrevVideShowTime", -1);
            }
            return new DateTime(time);
        }

        /// <summary>
        /// Same first-call behaviour as GetPrevVideoShowTime, but with its own key, so ad and video
        /// timers are independent.
        /// </summary>
        public static DateTime GetPrevAdsShowTime()
        {
            var time = ObscuredPrefs.GetLong("PrevAdsShowTime", -1);
            if (time == -1)
            {
                UpdatePrevAdsShowTime();
                time = ObscuredPrefs.GetLong("PrevAdsShowTime", -1);
            }
            return new DateTime(time);
        }

        public static void UpdatePrevAdsShowTime()
        {
            ObscuredPrefs.SetLong("PrevAdsShowTime", DateTime.Now.Ticks);
            ObscuredPrefs.Save();
        }

        /// <summary>
        /// Marks every given key as owned and saves once at the end; GetPurchases returns key
        /// strings that this method can restore.
        /// </summary>
        public static void ApplyPurchases(string[] purchases)
        {
            foreach (var p in purchases)
            {
                ObscuredPrefs.SetBool(p, true);
            }
            ObscuredPrefs.Save();
        }

        /// <summary>
        /// Collects owned keys: the plain DisableAds flag plus each non-consumable Purchase_ key.
        /// Consumable products never get a flag, so they never appear here.
        /// </summary>
        public static List<string> GetPurchases()
        {
            var result = new List<string>();
            AppendIfExists(result, "DisableAds");
            AppendIfExists(result, GetPurchaseKey(PurchaseType.disableads));
            AppendIfExists(result, GetPurchaseKey(PurchaseType.bombpack5));
            AppendIfExists(result, GetPurchaseKey(PurchaseType.bombpack10));
            AppendIfExists(result, GetPurchaseKey(PurchaseType.bombpack10discount));
            AppendIfExists(result, GetPurchaseKey(PurchaseType.bombpack30));
            AppendIfExists(result, GetPurchaseKey(PurchaseType.bombpack30discount));
            AppendIfExists(result, GetPurchaseKey(PurchaseType.bombpack60));
            AppendIfExists(result, GetPurchaseKey(PurchaseType.bombpack60discount));
            return result;
        }

        private static void AppendIfExists(List<string> purchases, string key)
        {
            if (ObscuredPrefs.GetBool(key, false))
            {
                purchases.Add(key);
            }
        }

        /// <summary>
        /// Uses the enum member name, so bombpack5 becomes "Purchase_bombpack5"; renaming an enum
        /// member changes the stored key.
        /// </summary>
        private static string GetPurchaseKey(PurchaseType purchase)
        {
            return string.Format("Purchase_{0}", purchase);
        }

        /// <summary>
        /// Non-consumables are granted once: the Purchase_ flag is checked first and set after the
        /// reward. Every bomb pack also turns on DisableAds. Consumables are passed to
        /// PurchaseHelper.ConsumeProduct with no flag, and other values are ignored.
        /// </summary>
        public static void CheckPurchase(PurchaseType purchase)
        {
            var purchaseKey = GetPurchaseKey(purchase);
            switch (purchase)
            {
                case PurchaseType.disableads:
                    if (ObscuredPrefs.GetBool(purchaseKey, false)) return;
                    ObscuredPrefs.SetBool("DisableAds", true);
                    ObscuredPrefs.SetBool(purchaseKey, true);
                    ObscuredPrefs.Save();
                    break;
                case PurchaseType.bombpack5:
                    if (ObscuredPrefs.GetBool(purchaseKey, false)) return;
                    CurrencyTool.AppendBombPack(Affilation.InAppPurchases, 5);
                    ObscuredPrefs.SetBool("DisableAds", true);
                    ObscuredPrefs.SetBool(purchaseKey, true);
                    ObscuredPrefs.Save();
                    break;
                case PurchaseType.bombpack10:
                case PurchaseType.bombpack10discount:
                    if (ObscuredPrefs.GetBool(purchaseKey, false)) return;
                    CurrencyTool.AppendBombPack(Affilation.InAppPurchases, 10);
                    ObscuredPrefs.SetBool("DisableAds", true);
                    ObscuredPrefs.SetBool(purchaseKey, true);
                    ObscuredPrefs.Save();
                    break;
                case PurchaseType.bombpack30:
                case PurchaseType.bombpack30discount:
                    if (ObscuredPrefs.GetBool(purchaseKey, false)) return;
                    CurrencyTool.AppendBombPack(Affilation.InAppPurchases, 30);
                    ObscuredPrefs.SetBool("DisableAds", true);
                    ObscuredPrefs.SetBool(purchaseKey, true);
                    ObscuredPrefs.Save();
                    break;
                case PurchaseType.bombpack60:
                case PurchaseType.bombpack60discount:
                    if (ObscuredPrefs.GetBool(purchaseKey, false)) return;
                    CurrencyTool.AppendBombPack(Affilation.InAppPurchases, 60);
                    ObscuredPrefs.SetBool("DisableAds", true);
                    ObscuredPrefs.SetBool(purchaseKey, true);
                    ObscuredPrefs.Save();
                    break;
                case PurchaseType.restorehearts:
                case PurchaseType.unblocklevels:
                case PurchaseType.gems100:
                case PurchaseType.gems300:
                case PurchaseType.gems500:
                case PurchaseType.gems900:
                case PurchaseType.gems2000:
                case PurchaseType.gems5000:
                case PurchaseType.gems100discount:
                case PurchaseType.gems300discount:
                case PurchaseType.gems500discount:
                case PurchaseType.gems900discount:
                case PurchaseType.gems2000discount:
                case PurchaseType.gems5000discount:
                    PurchaseHelper.ConsumeProduct(purchase);
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Falls back to the device language when nothing is stored; a stored or converted name
        /// that is not a LanguageCode member gives en (the check is case-sensitive).
        /// </summary>
        public static LanguageCode GetLanguage()
        {
            var lang = ObscuredPrefs.GetString(LanguageKey, LanguageHelper.Convert(Application.systemLanguage).ToString());
            if (!Enum.IsDefined(typeof(LanguageCode), lang)) return LanguageCode.en;
            return (LanguageCode)Enum.Parse(typeof(LanguageCode), lang);
        }

        public static void SaveLanguage(LanguageCode lang)
        {
            ObscuredPrefs.SetString(LanguageKey, lang.ToString());
            ObscuredPrefs.Save();
        }

        public static void RestoreAllHearts()
        {
            // Restoring simply sets the currency to the current max, which comes from a skill
            // level and can change between calls.
            CurrencyTool.Currency.SetValue(CurrencyType.Hearts, GetMaxHearts());
        }

        public static void AppendHeart()
        {
            // Adds one heart, capped at the max, then refreshes the heart bar if one exists.
            CurrencyTool.Currency.SetValue(CurrencyType.Hearts, Math.Min(GetCurrentHearts() + 1, GetMaxHearts()));
            if (HeartBar.LastInstance != null)
                HeartBar.LastInstance.RefreshHeartsText();
        }

        public static bool IsNeedHearts()
        {
            return GetCurrentHearts() < GetMaxHearts();
        }

        public static int GetMaxHearts()
        {
            return PokemonTool.GetCurrentLevelSkillValue(PokemonType.Hearts);
        }

        /// <summary>
        /// The restore moment is the last recorded loss time plus the Restore skill value in
        /// seconds. With no stored loss time it counts from DateTime.MinValue, so the moment is
        /// already in the past.
        /// </summary>
        public static DateTime GetTimeToHealthUp()
        {
            string key = "HeartsLossTime";
            DateTime defaultValue = DateTime.MinValue;
            var stamp = new DateTime(ObscuredPrefs.GetLong(key, defaultValue.Ticks));
            return stamp.AddSeconds(PokemonTool.GetCurrentLevelSkillValue(PokemonType.Restore));
        }

        /// <summary>
        /// Levels 0 to 15 never cost a heart.
        /// </summary>
        public static bool IsHeartRemovable()
        {
            return SelectedLevel > 15;
        }

        /// <summary>
        /// The loss time is stamped only when the last heart is spent and no restore period is
        /// still running. Losing further hearts at 0 keeps the count at 0 and leaves the timer
        /// unchanged.
        /// </summary>
        public static void RemoveHeart()
        {
            if (!IsHeartRemovable()) return;
            if (GetCurrentHearts() == 1 && DateTime.Now > GetTimeToHealthUp())
            {
                ObscuredPrefs.SetLong("HeartsLossTime", DateTime.Now.Ticks);
            }
            CurrencyTool.Currency.SetValue(CurrencyType.Hearts, Math.Max(0, GetCurrentHearts() - 1));
        }

        public static int GetCurrentHearts()
        {
            return Convert.ToInt32(CurrencyTool.Currency.GetValue(CurrencyType.Hearts));
        }

        /// <summary>
        /// Records the first call's time as the game start date and returns that same value on
        /// every later call.
        /// </summary>
        public static DateTime GetStartDate()
        {
            if (!ObscuredPrefs.HasKey("GameStartDate"))
            {
                ObscuredPrefs.SetLong("GameStartDate", DateTime.Now.Ticks);
                ObscuredPrefs.Save();
            }
            return new DateTime(ObscuredPrefs.GetLong("GameStartDate"));
        }

        public static bool IsPolicyAccepted
        {
            get
            {
                return ObscuredPrefs.GetBool("IsPolicyAcceptedValue", false);
            }
            set
            {
                ObscuredPrefs.SetBool("IsPolicyAcceptedValue", value);
                ObscuredPrefs.Save();
            }
        }

        /// <summary>
        /// Clears the save by storing an empty array, which GetSavedGame reads as "no saved game".
        /// </summary>
        public static void DeleteSavedGame()
        {
            ObscuredPrefs.SetByteArray(SavedGameKey, new byte[] { });
            ObscuredPrefs.Save();
        }

        public static void SaveGame(SaveGameInfo info)
        {
            ObscuredPrefs.SetByteArray(SavedGameKey, SerializeTool.SerializeSaveGame(info));
            ObscuredPrefs.Save();
        }

        /// <summary>
        /// Returns null when there is no save. If the bytes fail to deserialize, the save is erased
        /// and null is returned, so a corrupt save is dropped instead of failing on every load.
        /// </summary>
        public static SaveGameInfo GetSavedGame()
        {
            var bytes = ObscuredPrefs.GetByteArray(SavedGameKey, 0, 0);
            if (bytes.Length == 0) return null;
            try
            {
                return DeserializeTool.DeserializeSaveGame(bytes);
            }
            catch (Exception ex)
            {
                DeleteSavedGame();
                Debug.Log(ex.Message);
                return null;
            }
        }

        public static bool IsFirstTutor()
        {
            return ObscuredPrefs.GetBool("IsFirstTutor", true);
        }

        public static void FirstTutorShowed()
        {
            ObscuredPrefs.SetBool("IsFirstTutor", false);
            ObscuredPrefs.Save();
        }

        /// <summary>
        /// Past the first page the result cycles with levelIndex % 7. For example, at level 20 with
        /// LostCount 1: 15 - 7/0.7 + 1 = 6, kept within 5 to 15.
        /// </summary>
        public static int GetCurrentBlackAtEndCount(int levelIndex)
        {
            float min = 5;
            float coeff = 0.7f;
            // LevelsPerPage is 16, so every index below 16 returns 15 here. The later "< 15" branch
            // can never be reached, and coeff stays 0.7 for all other indices.
            if (levelIndex < LevelsPerPage)
            {
                return 15;
            }
            else if (levelIndex < 15)
            {
                coeff = 1;
            }

            // LostCount adds at most 3 black balls at the end, so repeated losses raise this
            // value.
            return Convert.ToInt32(Math.Round(Math.Max(min, Math.Min(15, 15 - (levelIndex % 7 + 1) / coeff + Math.Min(3, 1 * LostCount)))));
        }

        /// <summary>
        /// Levels 0 to 3 get no black balls; later ones use levelIndex % 8 divided by a factor that
        /// shrinks with level (4, 3, 2, 1.5, then 1). Losses subtract up to 3. For example, level
        /// 13 gives 5/4 = 1.25, which rounds to 1; level 100 gives 4.
        /// </summary>
        public static int GetCurrentBlackBallCount(int levelIndex)
        {
            float min = 0;
            float max = 7;
            float coeff = 1;
            if (levelIndex < 4)
            {
                return 0;
            }
            else if (levelIndex < 32)
            {
                coeff = 4;
            }
            else if (levelIndex < 48)
            {
                coeff = 3;
            }
            else if (levelIndex < 64)
            {
                coeff = 2;
            }
            else if (levelIndex < 86)
            {
                coeff = 1.5f;
            }
            // Math.Round rounds halves to even, so 2.5 becomes 2; the result stays within 0 to 7.
            return Convert.ToInt32(Math.Round(Math.Max(min, Math.Min(max, (levelIndex % 8) / coeff - Math.Min(3, LostCount)))));
        }

        /// <summary>
        /// Levels 0 to 7 get the full 10. Later levels subtract (levelIndex % 7 + 1) / divider; for
        /// example, level 20 gives 10 - 7/2 = 6.5, which rounds to even as 6, and the floor is 6.
        /// </summary>
        public static int GetCurrentForceMax(int levelIndex)
        {
            float divider = 1.3f;
            float min = 6;
            if (LostCount > 2)
            {
                min = 6;
            }
            float max = 10;
            if (levelIndex < 8)
            {
                return Convert.ToInt32(max);
            }
            else if (levelIndex < 32)
            {
                divider = 2;
            }
            else if (levelIndex < 56)
            {
                divider = 1.5f;
            }

            int index = levelIndex;
            float lostAdd = 0;
            // Each gate is re-rolled on every call, so the same level can give different values
            // between calls.
            if (_forceRandom.IsGoodTry())
            {
                lostAdd = Mathf.Min(3, 1 * LostCount);
            }

            int winAdd = 0;
            if (_force2Random.IsGoodTry())
            {
                // Extra wins start to lower the result only after 3 full wins, by at most 2.
                winAdd = Math.Max(0, Math.Min(2, FullWinCount - 3));
            }


            return Convert.ToInt32(Math.Round(Math.Max(min, Math.Min(max, max - (index % 7 + 1) / divider + lostAdd - winAdd))));
        }

        /// <summary>
        /// The divisor 6 - ((index + 3) % 6) runs from 1 to 6 and never reaches zero. For example,
        /// level 10 gives 7 - 2/5 = 6.6, which Convert rounds to 7. Any win bonus is then capped by
        /// the max of 7 (6 below level 8).
        /// </summary>
        public static int GetCurrentTypesCount(int levelIndex)
        {
            float max = 7;
            if (levelIndex < 8)
            {
                max = 6;
            }
            var winAdd = 0;
            if (_typesRandom.IsGoodTry())
            {
                winAdd = Math.Max(0, Math.Min(2, FullWinCount - 4));
            }
            int index = levelIndex;
            return Convert.ToInt32(Math.Min(max, Math.Max(5, max - (max - 5) / (6 - ((index + 3) % 6)) + winAdd)));
        }

        /// <summary>
        /// Records how many seconds each scored point took and clamps the rate to 0.25–0.55. For
        /// example, 40 seconds used for 100 points gives 0.4 in slot levelIndex % 16.
        /// </summary>
        public static void UpdateSeconds(int levelIndex, int scores, int secondsLeft, int maxSeconds)
        {
            {
                int livedSeconds = maxSeconds - secondsLeft;
                // With scores 0 and seconds used, the float division gives positive infinity,
                // which the clamp then stores as 0.55.
                float secondsPerScore = (float)livedSeconds / scores;
                _scoresAverages.SetValue(levelIndex % LevelsPerPage, Math.Min(0.55f, Math.Max(0.25f, secondsPerScore)));
            }
        }

        /// <summary>
        /// Starts at 0.55 s per point plus 0.5, or uses the averaged samples when they are
        /// positive. Time losses add 10% or 20% per loss, levels below 48 get ×1.6, and everything
        /// gets ×1.1. For example, 100 points with no samples: 55.5 × 1.6 × 1.1 ≈ 97.7, which gives
        /// 98.
        /// </summary>
        public static int GetTimeSeconds(int levelScore)
        {
            float seconds = levelScore * 0.55f + 0.5f;
            var averageSecondsPerScore = LinqTool.AverageWithoutExtremums(_scoresAverages.GetValues());
            if (averageSecondsPerScore > 0)
            {
                seconds = levelScore * averageSecondsPerScore;
            }

            if (TimeLostCount > 0)
            {
                if (_timeRandom.IsGoodTry())
                {
                    seconds = seconds + TimeLostCount * 0.2f * seconds;
                }
                else
                {
                    seconds = seconds + TimeLostCount * 0.1f * seconds;
                }
            }
            // This reads the persisted SelectedLevel, not a level index, so the bonus follows
            // whatever level is currently selected.
            if (SelectedLevel < 48)
            {
                seconds *= 1.6f;
            }
            return Convert.ToInt32(seconds * 1.1f);
        }

        /// <summary>
        /// Base range 1.81–2.71 (lower below level 10), moved toward max by the cyclic divisor 6 -
        /// ((levelIndex + 4) % 6). For example, level 20 gives 2.71 - 0.9/6 = 2.56, before
        /// multiplying by ModifierPercent.
        /// </summary>
        public static float GetCurrentScoreModifier(int levelIndex)
        {
            float min = 1.81f;
            float max = 2.71f;
            if (levelIndex < 10)
            {
                min -= 0.1f;
                max -= 0.2f;
            }
            if (levelIndex > 7 && WinCount >1 && _modifierRandom.IsGoodTry())
            {
                if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    min = min + 0.03f;
                    max = max + 0.035f;
                }
                else
                {
                    min = min + 0.06f;
                    max = max + 0.065f;
                }
            }
            // The divisor lies between 1 and 6, so the result stays between min and max before
            // scaling.
            float result = Math.Min(max, Math.Max(min, max - (max - min) / (6 - ((levelIndex + 4) % 6))));
            if (levelIndex < 8)
            {
                result *= 0.8f;
            }
            else
            {
                // For levels 8 and up, each call changes the persisted ModifierPercent before it
                // is applied: +0.24 after two or more wins, otherwise a coin flip gives -0.18. The
                // setter clamps it to 0.8–1.25.
                float count = 6;
                if (WinCount >= 2)
                {
                    ModifierPercent += 0.04f * count;
                }
                else if (UnityEngine.Random.Range(0, 2) == 0)
                {
                    ModifierPercent -= 0.03f * count;
                }
            }
            return result * ModifierPercent;
        }

        /// <summary>
        /// Resets both adaptive inputs together, the score multiplier and the seconds-per-score
        /// samples, so a new page starts from defaults.
        /// </summary>
        public static void ResetModifierPercent()
        {
            ModifierPercent = 1;
            _scoresAverages.ResetToDefault();
        }

        /// <summary>
        /// Persisted multiplier shared by all levels, kept within 0.8 to 1.25 and defaulting to 1.
        /// </summary>
        public static float ModifierPercent
        {
            get
            {
                return ObscuredPrefs.GetFloat("ModifierPercent", 1);
            }
            set
            {
                ObscuredPrefs.SetFloat("ModifierPercent", Math.Min(1.25f, Math.Max(0.8f, value)));
                ObscuredPrefs.Save();
            }
        }

        /// <summary>
        /// The counters below are persisted at once on every set and never go below zero, so
        /// callers may decrement without checking.
        /// </summary>
        public static int TimeLostCount
        {
            get
            {
                return ObscuredPrefs.GetInt("TimeLostCount", 0);
            }
            set
            {
                ObscuredPrefs.SetInt("TimeLostCount", Math.Max(value, 0));
                ObscuredPrefs.Save();
            }
        }

        public static int LostCount
        {
            get
            {
                return ObscuredPrefs.GetInt("LostCount", 0);
            }
            set
            {
                ObscuredPrefs.SetInt("LostCount", Math.Max(value, 0));
                ObscuredPrefs.Save();
            }
        }

        public static int WinCount
        {
            get
            {
                return ObscuredPrefs.GetInt("WinCount", 0);
            }
            set
            {
                ObscuredPrefs.SetInt("WinCount", Math.Max(value, 0));
                ObscuredPrefs.Save();
            }
        }

        public static int FullWinCount
        {
            get
            {
                return ObscuredPrefs.GetInt("FullWinCount", 0);
            }
            set
            {
                ObscuredPrefs.SetInt("FullWinCount", Math.Max(value, 0));
                ObscuredPrefs.Save();
            }
        }

        /// <summary>
        /// Reads the whole 30000-entry array, changes one slot and writes it all back; an index
        /// outside 0–29999 throws.
        /// </summary>
        public static void SaveLevelScore(int levelIndex, int score)
        {
            {
                var scores = GetLevelsScores();
                scores[levelIndex] = score;
                SetLevelScoreArray(scores);
            }
        }

        public static void SetLevelScoreArray(int[] array)
        {
            SetIntArray("LevelScoreArray", array);
        }

        public static int[] GetLevelsScores()
        {
            return GetIntArray("LevelScoreArray", LevelCount);
        }

        public static int GetLevelScore(int levelIndex)
        {
            var scores = GetLevelsScores();
            return scores[levelIndex];
        }

        /// <summary>
        /// Packs the ints as 4 bytes each in the machine's byte order, the same layout GetIntArray
        /// reads back.
        /// </summary>
        private static void SetIntArray(string key, int[] values)
        {
            byte[] bytes = new byte[values.Length * 4];
            Buffer.BlockCopy(values, 0, bytes, 0, bytes.Length);
            ObscuredPrefs.SetByteArray(key, bytes);
            ObscuredPrefs.Save();
        }

        /// <summary>
        /// Missing or wrongly sized data is padded with zeros or cut to exactly count entries, so
        /// callers can index up to count - 1. Unlike GetLevels, the resized array is not written
        /// back here.
        /// </summary>
        private static int[] GetIntArray(string key, int count)
        {
            int length = count * 4;
            var rawBytes = ObscuredPrefs.GetByteArray(key, 0, length);
            if (rawBytes.Length != length)
            {
                byte[] newBytes = new byte[length];
                Array.Copy(rawBytes, newBytes, Math.Min(rawBytes.Length, newBytes.Length));
                rawBytes = newBytes;
            }
            int[] result = new int[rawBytes.Length / 4];
            Buffer.BlockCopy(rawBytes, 0, result, 0, rawBytes.Length);
            return result;
        }

        /// <summary>
        /// Dumps each level's difficulty values as tab-separated rows. It calls
        /// GetCurrentScoreModifier, so it also moves the persisted ModifierPercent.
        /// </summary>
        private static void LogBalance()
        {
            var text = new StringBuilder();
            for (int i = 0; i < LevelCount; i++)
            {
                text.AppendLine(i + "\t" + GetCurrentBlackAtEndCount(i) + "\t" + GetCurrentBlackBallCount(i) + "\t" + GetCurrentForceMax(i) + "\t" + GetCurrentTypesCount(i) + "\t" + GetCurrentScoreModifier(i));
            }
            Debug.Log(text.ToString());
        }

        /// <summary>
        /// Decided once per install: a player counts as new only if level 0 had no stars when the
        /// flag was first written. Later progress does not change it.
        /// </summary>
        public static bool IsNewPlayer
        {
            get
            {
                if (_isNewPlayer == null)
                {
                    if (!ObscuredPrefs.HasKey("IsNewPlayer"))
                    {
                        ObscuredPrefs.SetBool("IsNewPlayer", GetFirstNotPlayedLevel(GetLevels()) == 0);
                        ObscuredPrefs.Save();
                    }
                    _isNewPlayer = ObscuredPrefs.GetBool("IsNewPlayer");
                }
                return _isNewPlayer.Value;
            }
        }

        public static int BeginPokemonPage
        {
            get
            {
                return ObscuredPrefs.GetInt("BeginPokemonPage", 0);
            }
        }

        /// <summary>
        /// Gives the first 17 levels three stars each and saves them.
        /// </summary>
        private static void TestLevels()
        {
            var levels = GetLevels();
            var levelCount = 17;
            for (int i = 0; i < levelCount; i++)
            {
                levels[i] = 3;
            }
            SetLevels(levels);
        }

        /// <summary>
        /// Each migration block runs only while its flag is unset, then sets the flag, so repeated
        /// starts skip it.
        /// </summary>
        public static void Init()
        {
            DateTime start = DateTime.Now;
            if (!ObscuredPrefs.GetBool("IsPokemonProcessed"))
            {
                CurrencyTool.Currency.SetValue(CurrencyType.Bomb, ObscuredPrefs.GetInt("FireBombCount", 3));
                CurrencyTool.Currency.SetValue(CurrencyType.Multy, ObscuredPrefs.GetInt("MultyCount", 3));
                CurrencyTool.Currency.SetValue(CurrencyType.Electro, ObscuredPrefs.GetInt("ElectroBombCount", 3));

                // The page number comes from the first level without stars; for example, level 40
                // divided by 16 gives page 2.
                ObscuredPrefs.SetInt("BeginPokemonPage", GetFirstNotPlayedLevel(GetLevels()) / LevelsPerPage);
                ObscuredPrefs.SetBool("IsPokemonProcessed", true);
                ObscuredPrefs.Save();
                // Players who had already passed page 0 get a one-time currency gift.
                if (BeginPokemonPage != 0)
                {
                    CurrencyTool.AppendCurrency(Affilation.StartGameGift, CurrencyType.Coins, 10000);
                    CurrencyTool.AppendCurrency(Affilation.StartGameGift, CurrencyType.Sapphire, 100);
                    CurrencyTool.AppendCurrency(Affilation.StartGameGift, CurrencyType.Rune0, 3);
                    CurrencyTool.AppendCurrency(Affilation.StartGameGift, CurrencyType.Rune1, 1);
                }
            }

            if (!ObscuredPrefs.GetBool("IsLevelsCorrected", false))
            {
                // The flag is saved before the scores are rewritten, so if the rewrite is
                // interrupted the scaling is not applied again.
                ObscuredPrefs.SetBool("IsLevelsCorrected", true);
                ObscuredPrefs.Save();
                var scores = GetLevelsScores();
                for (int i = 0; i < 48; i++)
                {
                    var score = scores[i];
                    // Scales stored scores by page: levels 0–15 ×0.65, 16–31 ×0.75, 32–47 ×0.9.
                    // For example, 1000 on level 5 becomes 650; Convert rounds halves to even.
                    if (i < LevelsPerPage)
                        score = Convert.ToInt32(score * 0.65d);
                    else if (i < 32)
                        score = Convert.ToInt32(score * 0.75d);
                    else
                        score = Convert.ToInt32(score * 0.9d);
                    scores[i] = score;
                }
                SetLevelScoreArray(scores);
            }

            if (ObscuredPrefs.GetBool("NoRewardedVideo", false))
            {
                ObscuredPrefs.SetBool("NoRewardedVideo", false);
                ObscuredPrefs.Save();
            }

            if (ObscuredPrefs.GetBool("IsFirstGame", true))
            {
                ObscuredPrefs.SetBool("IsFirstGame", false);
                ObscuredPrefs.Save();
            }

            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            // Called for its side effect: on the first run it stores the start date.
            GetStartDate();
            Debug.Log("init gameprefs " + (DateTime.Now - start).TotalMilliseconds);
        }

        /// <summary>
        /// A stored in-progress game wins; otherwise selection moves to the first level without
        /// stars.
        /// </summary>
        public static void CheckSelectedLevel()
        {
            var savedGame = GetSavedGame();
            if (savedGame == null)
            {
                SelectedLevel = GamePrefs.GetFirstNotPlayedLevel(GamePrefs.GetLevels());
            }
            else
            {
                SelectedLevel = savedGame.LevelIndex;
            }
        }

        /// <summary>
        /// Negative values are stored as 0.
        /// </summary>
        public static int SelectedLevel
        {
            get
            {
                return ObscuredPrefs.GetInt(SelectedLevelKey, 0);
            }
            set
            {
                if (value < 0)
                {
                    value = 0;
                }
                ObscuredPrefs.SetInt(SelectedLevelKey, value);
                ObscuredPrefs.Save();
            }
        }

        public static void SaveLevels()
        {
            LevelContract.SaveToResource(_levels);
        }


        /// <summary>
        /// Calls GetLevel(0) only to load the list, then reports how many layouts it holds.
        /// </summary>
        public static int SchemaCount
        {
            get
            {
                if (_levels == null)
                {
                    GetLevel(0);
                }
                return _levels.Count;
            }
        }

        /// <summary>
        /// Appends to the in-memory list only, and returns the new entry's raw index; SaveLevels
        /// must be called to persist it.
        /// </summary>
        public static int AppendLevel(LevelContract level)
        {
            if (_levels == null)
            {
                _levels = LevelContract.ReadFromResources();
            }
            _levels.Add(level);
            return _levels.Count - 1;
        }

        /// <summary>
        /// Some early indexes are mapped to other layouts: 2 becomes 47, 6 becomes 61, 8 and 14
        /// become 93 and 99, and 0 becomes 80. The result is then wrapped by the list length, so
        /// indexes past the end reuse earlier layouts, and an empty list throws on the modulo.
        /// </summary>
        public static LevelContract GetLevel(int levelIndex)
        {
            if (_levels == null)
            {
                _levels = LevelContract.ReadFromResources();
            }
            if (levelIndex == 2)
            {
                levelIndex += 45;
            }

            if (levelIndex == 6)
            {
                levelIndex += 55;
            }

            if (levelIndex == 8 || levelIndex == 14)
            {
                levelIndex += 85;
            }

            if (levelIndex == 0)
            {
                levelIndex += 80;
            }

            return _levels[levelIndex % _levels.Count];
        }

        /// <summary>
        /// Acts only when the new star count beats the stored one, and returns the gain; for
        /// example, 1 stored star and a 3-star win return 2. A repeat win with equal or fewer stars
        /// returns 0 and changes nothing.
        /// </summary>
        public static int OnWinGame(int levelIndex, byte starsCount)
        {
            var levels = GetLevels();
            if (levels[levelIndex] < starsCount)
            {
                PokemonTool.CheckStarsChest();
                var lastAdd = starsCount - levels[levelIndex];
                NeedStarsInfo.LastWinLevel = levelIndex;
                NeedStarsInfo.LastWinStarsCount = lastAdd;
                levels[levelIndex] = starsCount;
                SetLevels(levels);
                // Winning a page's first level resets the adaptive score modifier and time
                // samples.
                if (levelIndex % LevelsPerPage == 0)
                {
                    ResetModifierPercent();
                }
                PokemonTool.CheckPokemonStages(levels);
                return lastAdd;
            }
            return 0;
        }

        /// <summary>
        /// One byte per level holding its star count, 0 meaning unplayed. Wrongly sized data is
        /// resized to 30000 and saved back.
        /// </summary>
        public static byte[] GetLevels()
        {
            var result = ObscuredPrefs.GetByteArray(LevelsKey, 0, LevelCount);
            if (result.Length != LevelCount)
            {
                var newBytes = new byte[LevelCount];
                Array.Copy(result, newBytes, Math.Min(result.Length, newBytes.Length));
                result = newBytes;
                SetLevels(result);
            }
            return result;
        }

        public static void SetLevels(byte[] bytes)
        {
            ObscuredPrefs.SetByteArray(LevelsKey, bytes);
            ObscuredPrefs.Save();
        }

        /// <summary>
        /// Counts stars only up to the first unplayed level; for example, [3, 2, 0, 3] gives 5,
        /// because stars after a gap are skipped.
        /// </summary>
        public static int GetCurrentStarsCount()
        {
            int count = 0;
            foreach (var stars in GetLevels())
            {
                if (stars == 0)
                {
                    break;
                }
                count += stars;
            }
            return count;
        }

        /// <summary>
        /// Sums the 16 levels of one page; valid pages are 0 to 1874, since 30000 / 16 = 1875.
        /// </summary>
        public static int GetPageStarsCount(byte[] levels, int pageIndex)
        {
            int count = 0;
            for (int i = pageIndex * LevelsPerPage; i < (pageIndex + 1) * LevelsPerPage; i++)
            {
                count += levels[i];
            }
            return count;
        }

        /// <summary>
        /// Required stars cycle 44, 45, 46 by page, out of a possible 48 (16 levels × 3 stars).
        /// </summary>
        public static int GetNeedStarsCount(int pageIndex)
        {
            switch (pageIndex % 3)
            {
                case 1:
                    return 45;
                case 2:
                    return 46;
                default:
                    return 44;
            }
        }

        /// <summary>
        /// Up to level 16, only level 15 is timed. After that, a sine-based scatter (in radians)
        /// takes a value in [0, 16) and marks it timed when it is at least 12, giving a fixed but
        /// irregular pattern.
        /// </summary>
        public static bool IsTimeLevel(int levelIndex)
        {
            if (levelIndex <= LevelsPerPage)
            {
                return levelIndex == 15;
            }
            return Math.Abs(levelIndex + levelIndex * Math.Sin(levelIndex * 10) / 16) % 16 >= 12;
        }

        /// <summary>
        /// Walks back from the level before the first unplayed one and returns the last level with
        /// fewer than 3 stars. For example, [3, 2, 3, 0] gives 1. It returns 29999 when there is
        /// none or when level 0 is unplayed.
        /// </summary>
        public static int GetLastNotComplitedLevel(byte[] bytes)
        {
            var first = GetFirstNotPlayedLevel(bytes) - 1;
            for (int i = first; i >= 0; i--)
            {
                if (bytes[i] != 3)
                {
                    return i;
                }
            }
            return 29999;
        }

        /// <summary>
        /// Returns the index of the first 0-star level, or 29999 when every level has stars.
        /// </summary>
        public static int GetFirstNotPlayedLevel(byte[] bytes)
        {
            for (int i = 0; i < bytes.Length; i++)
            {
                if (bytes[i] == 0)
                {
                    return i;
                }
            }
            return 29999;
        }

        /// <summary>
        /// Reads a byte stream: a scheme count, then for each scheme a template count, then for
        /// each template a column byte, a row byte and columns × rows cell bytes. Cells are column
        /// by column, all rows of column 0 first. Every count fits in one byte, so each is at most
        /// 255.
        /// </summary>
        public static List<List<byte[,]>> ReadTemplates()
        {
            var asset = Resources.Load<TextAsset>("Levels/Templates");
            var bytes = asset.bytes;
            int index = 0;
            var templates = new List<List<byte[,]>>();
            var schemeCount = bytes[index];
            index++;
            for (int i = 0; i < schemeCount; i++)
            {
                var templateCount = bytes[index];
                index++;
                var template = new List<byte[,]>();
                for (int t = 0; t < templateCount; t++)
                {
                    var columns = bytes[index];
                    index++;
                    var rows = bytes[index];
                    index++;
                    var grid = new byte[columns, rows];
                    for (int c = 0; c < grid.GetLength(0); c++)
                    {
                        for (int r = 0; r < grid.GetLength(1); r++)
                        {
                            grid[c, r] = bytes[index];
                            index++;
                        }
                    }
                    template.Add(grid);
                }
                templates.Add(template);
            }
            return templates;
        }
    }
}
