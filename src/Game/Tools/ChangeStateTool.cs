/*
 * Builds and applies a transfer code for player progress. Calculate joins score, level count,
 * currencies, pet count and four token counts with ';' and appends a Base64 hash that also covers
 * today's day number, which is not written into the text. Apply parses the ten values and
 * recomputes the hash with the current day, throwing on a mismatch. It then wipes ObscuredPrefs
 * and rebuilds progress, currencies, upgrades and tutorial flags from those values. Because the
 * day is only in the hash, a code validates only on the local day it was made.
 */
using System.Text;

using UnityEngine;
using System;
using Assets.Game.Contracts.Infos;
using Assets.Game.Core;
using Assets.Game.Quests;
using Assets.Game.Enums;
using Assets.Game.Machines;
using Assets.Game.UI.Controls;
using Assets.GameIntegration;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB;
using CodeStage.AntiCheat.ObscuredTypes;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.DataContracts;
using System.Linq;
using Assets.Game.UI.Frames;

namespace Assets.Game.Tools
{
	public static class ChangeStateTool
	{
		/// <summary>
		/// Starts from the value count, then for each value multiplies the running total by a fixed
		/// constant and adds the value. Overflow wraps in C#'s default unchecked context, so the
		/// order and every value matter.
		/// </summary>
		private static int CalcHash(params int[] array)
		{
			int hash = array.Length;
			for (int i = 0; i < array.Length; i++)
			{
				hash = hash * 314159 + array[i];
			}
			return hash;
		}
		/// <summary>
		/// Whole days from DateTime.MinValue to the local time, truncated, so the value changes at
		/// local midnight.
		/// </summary>
		private static int GetCurrentDate()
		{
			return (int)(DateTime.Now - DateTime.MinValue).TotalDays;
		}

		public static string Calculate(
			int score,
			int levels,
			int coins, int sapphire, int bombPacks, int petCount, int tokens0, int tokens1, int tokens2, int tokens3)
		{

			return GetCode(GetCurrentDate(), score, levels, coins, sapphire, bombPacks, petCount, tokens0, tokens1, tokens2, tokens3);
		}

		/// <summary>
		/// Expects eleven ';'-separated parts: ten numbers in Calculate's order, then the Base64
		/// hash. Convert.ToInt32 throws on a part that is not a number.
		/// </summary>
		public static void Apply(string value)
		{
			string[] mas = value.Split(';');
			int date = GetCurrentDate();
			int score = Convert.ToInt32(mas[0]);
			int levels = Convert.ToInt32(mas[1]);
			int coins = Convert.ToInt32(mas[2]);
			int sapphire = Convert.ToInt32(mas[3]);
			int bombPacks = Convert.ToInt32(mas[4]);
			int petCount = Convert.ToInt32(mas[5]);
			int tokens0 = Convert.ToInt32(mas[6]);
			int tokens1 = Convert.ToInt32(mas[7]);
			int tokens2 = Convert.ToInt32(mas[8]);
			int tokens3 = Convert.ToInt32(mas[9]);
			// The first four bytes decode back to the hash, in the same byte order BitConverter
			// used in GetCode.
			int originalHash = BitConverter.ToInt32(Convert.FromBase64String(mas[10]), 0);
			// The hash uses today's day number, so a code made on another day fails the check.
			int restoredHash = CalcHash(date, score, levels, coins, sapphire, bombPacks, petCount, tokens0, tokens1, tokens2, tokens3);
			if (restoredHash != originalHash)
			{
				throw new Exception("Invalid code");
			}

			// All ObscuredPrefs are wiped before anything is written, so only what follows here is
			// set in them.
			ObscuredPrefs.DeleteAll();
			ObscuredPrefs.Save();
			ObscuredPrefs.SetInt("QuestsPoints", score);
			ObscuredPrefs.SetInt("ShowedQuestsPoints", score);
			var levelStates = GamePrefs.GetLevels();
			// The first `levels` entries are set to 3, and a page opens at each index that is a
			// multiple of 16, so 20 levels open pages 0 and 1. levels must not exceed the length
			// of the level list.
			for (int i = 0; i < levels; i++)
			{
				levelStates[i] = 3;
				if (i % 16 == 0)
				{
					int page = i / 16;
					PokemonTool.SetPageAsOpened(page);
					PokemonTool.CheckPokemonsPage(page, levelStates);
				}

			}
			GamePrefs.SetLevels(levelStates);
			PokemonTool.CheckPokemonStages(levelStates);
			GamePrefs.SelectedLevel = GamePrefs.GetFirstNotPlayedLevel(levelStates);

			//reset money
			CurrencyTool.Currency.SetValue(CurrencyType.Coins, coins);
			CurrencyTool.Currency.SetValue(CurrencyType.Sapphire, sapphire);
			CurrencyTool.Currency.SetValue(CurrencyType.Bomb, bombPacks);
			// One bomb-pack count sets all three special charges.
			CurrencyTool.Currency.SetValue(CurrencyType.Electro, bombPacks);
			CurrencyTool.Currency.SetValue(CurrencyType.Multy, bombPacks);
			var pokemons = DataBase.GetPokemons().GetValues();
			for (var i = 0; i < pokemons.Count; i++)
			{
				var pokemon = pokemons[i];
				// Every upgradable pet is set to upgrade level 1.
				if (!PokemonTool.IsUpgradable(pokemon.Type))
					continue;
				PokemonTool.UpgradeLevel.SetValue(pokemon.Type, 1);
			}
			CurrencyTool.Currency.SetValue(CurrencyType.Rune0, tokens0);
			CurrencyTool.Currency.SetValue(CurrencyType.Rune1, tokens1);
			CurrencyTool.Currency.SetValue(CurrencyType.Rune2, tokens2);
			CurrencyTool.Currency.SetValue(CurrencyType.Rune3, tokens3);
			GamePrefs.RestoreAllHearts();
			GamePrefs.FirstTutorShowed();
			ObscuredPrefs.SetBool("IsShopUpgradedTutorial", true);
			// With no pets, the start page follows the selected level at 16 levels per page, so
			// level 35 gives page 2.
			if (petCount == 0)
				ObscuredPrefs.SetInt("BeginPokemonPage", GamePrefs.SelectedLevel / 16);
			else
				ObscuredPrefs.SetInt("BeginPokemonPage", 0);

			ObscuredPrefs.SetBool("IsPokemonProcessed", true);
			ObscuredPrefs.SetBool("IsLevelsCorrected", true);
			ObscuredPrefs.Save();
			var dailyDeals = PokemonTool.GetDailyDeals(false);
			PokemonTool.UnlookedDealsCount.SetValue(dailyDeals.PokemonDeals.Count);
		}

		/// <summary>
		/// Writes each value except the first, each followed by ';', then the Base64 hash of all
		/// values. The first value, the day number from Calculate, is hashed but never written.
		/// </summary>
		private static string GetCode(params int[] values)
		{
			StringBuilder stringBuilder = new StringBuilder();
			for (int i = 1; i < values.Length; i++)
			{
				stringBuilder.Append(values[i]);
				stringBuilder.Append(";");
			}
			int hash = CalcHash(values);
			stringBuilder.Append(Convert.ToBase64String(BitConverter.GetBytes(hash)));
			return stringBuilder.ToString();
		}
	}
}
