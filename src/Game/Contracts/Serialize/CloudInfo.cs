/*
 * Holds a snapshot of player progress: level results, hearts, selected level, quest points,
 * pokemons, currencies, purchases, daily deals and the stars chest. CreateCloudInfo builds the
 * snapshot from local prefs and tools, and ApplyCloudInfo writes one back into them. Read and
 * Write map each field to a fixed numeric key from 0 to 10 through ISerialize, so the keys must
 * stay matched between the two methods.
 */
#region

using System;
using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.Game.Contracts.Infos;
using Assets.Game.Quests;
using Assets.Game.Tools;
using Assets.Game.UI.Controls;
using Assets.GameIntegration.Serialization;

#endregion

namespace Assets.Game.Contracts.Serialize
{
    public class CloudInfo : ISerialize
    {
        /// <summary>
        /// Every snapshot is stamped with this number, and ApplyCloudInfo rejects any snapshot
        /// carrying a different one.
        /// </summary>
        const int CurrentVersion = 102;
        public List<byte> Levels;
        public int CurrentHearts;
        public int SelectedLevel;
        public int QuestsPoints;
        public List<PokemonInfo> Pokemons;
        public int BeginPokemonPage;
        public List<CurrencyInfo> Currencies;
        public int Version;
        public string[] Purchases;
        public DailyDealsInfo DailyDeals;
        public ChestInfo StarsChest;

        public CloudInfo()
        {
        }

        public static CloudInfo CreateCloudInfo()
        {
            var result = new CloudInfo()
            {
                Levels = new List<byte>(GamePrefs.GetLevels()),
                CurrentHearts = GamePrefs.GetCurrentHearts(),
                SelectedLevel = GamePrefs.SelectedLevel,
                QuestsPoints = QuestPrefs.GetQuestsPoints(),
                Pokemons = PokemonTool.ReadPokemons(),
                BeginPokemonPage = GamePrefs.BeginPokemonPage,
                Currencies = CurrencyTool.ReadCurrencies(),
                Version = CurrentVersion,
                Purchases = GamePrefs.GetPurchases().ToArray(),
                DailyDeals = PokemonTool.DailyDeals.GetValue(),
                StarsChest = PokemonTool.StarsChest.GetValue(),
            };
            return result;
        }

        public static void ApplyCloudInfo(CloudInfo info)
        {
            // The throw happens before any local pref is changed, so a rejected snapshot leaves
            // local progress as it was.
            if (info.Version != CurrentVersion)
            {
                throw new NotSupportedException("Save version not supported");
            }

            var levels = GamePrefs.GetLevels();
            // Only the overlap of the local and saved level arrays is copied. Example: 100 local
            // and 80 saved levels replace the first 80 and keep the rest. At each index that is a
            // multiple of LevelsPerPage, that page is opened and its pokemons checked against the
            // partly updated array.
            for (int i = 0; i < Math.Min(levels.Length, info.Levels.Count); i++)
            {
                levels[i] = info.Levels[i];
                if (i % GamePrefs.LevelsPerPage == 0)
                {
                    int page = i / GamePrefs.LevelsPerPage;
                    PokemonTool.SetPageAsOpened(page);
                    PokemonTool.CheckPokemonsPage(page, levels);
                }
            }

            GamePrefs.SetLevels(levels);
            // Hearts, quest points and the first pokemon page are written straight to
            // ObscuredPrefs and saved in one call. The shown quest points are set equal to the
            // restored quest points.
            ObscuredPrefs.SetInt("CurrentHearts", info.CurrentHearts);
            GamePrefs.SelectedLevel = info.SelectedLevel;
            QuestPrefs.GetQuestsState().Reload();
            ObscuredPrefs.SetInt("QuestsPoints", info.QuestsPoints);
            ObscuredPrefs.SetInt("ShowedQuestsPoints", info.QuestsPoints);
            ObscuredPrefs.SetInt("BeginPokemonPage", info.BeginPokemonPage);
            ObscuredPrefs.Save();
            PokemonTool.ApplyPokemons(info.Pokemons);
            CurrencyTool.ApplyCurrencies(info.Currencies);
            GamePrefs.ApplyPurchases(info.Purchases);
            PokemonTool.DailyDeals.ApplyValue(info.DailyDeals);
            PokemonTool.StarsChest.ApplyValue(info.StarsChest);
            // The heart bar is refreshed only if one exists.
            if (HeartBar.LastInstance != null)
            {
                HeartBar.LastInstance.OnEnable();
            }
        }

        public void Read(IPropertyReader reader)
        {
            // The keys here must match those used in Write.
            Levels = reader.ReadValue<byte>(0);
            CurrentHearts = reader.ReadInt(1);
            SelectedLevel = reader.ReadInt(2);
            QuestsPoints = reader.ReadInt(3);
            Pokemons = reader.ReadList<PokemonInfo>(4);
            BeginPokemonPage = reader.ReadInt(5);
            Currencies = reader.ReadList<CurrencyInfo>(6);
            Version = reader.ReadInt(7);
            Purchases = reader.ReadStringArray(8);
            DailyDeals = reader.Read<DailyDealsInfo>(9);
            StarsChest = reader.Read<ChestInfo>(10);
        }

        public void Write(IPropertyWriter writer)
        {
            writer.WriteValues<byte>(0, Levels);
            writer.Write(1, CurrentHearts);
            writer.Write(2, SelectedLevel);
            writer.Write(3, QuestsPoints);
            writer.WriteList(4, Pokemons);
            writer.Write(5, BeginPokemonPage);
            writer.WriteList(6, Currencies);
            writer.Write(7, Version);
            writer.WriteValues(8, Purchases);
            writer.Write(9, DailyDeals);
            writer.Write(10, StarsChest);
        }
    }
}
