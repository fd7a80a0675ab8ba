using System;
using System.IO;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.Helpers;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class ServicesTests
    {
        // Each test starts from its own empty prefs file and cloud file.
        private static void UseFreshFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("GAME_PREFS_FILE", Path.Combine(dir, "prefs.json"));
            Environment.SetEnvironmentVariable("GAME_CLOUD_FILE", Path.Combine(dir, "cloud.dat"));
        }

        [Fact]
        public void PurchaseGrantsNothingUntilTheStoreCompletesIt()
        {
            UseFreshFiles();
            PurchaseHelper.OpenStore();

            // A non-consumable: the store answers unpaid, so nothing is flagged.
            PurchaseHelper.Purchase(PurchaseType.disableads);
            Assert.False(PurchaseHelper.IsPurchased(PurchaseType.disableads));
            Assert.False(GamePrefs.IsDisabledAds);

            LocalStore.CompletePurchase("disableads");
            Assert.True(PurchaseHelper.IsPurchased(PurchaseType.disableads));
            Assert.True(GamePrefs.IsDisabledAds);

            // A consumable goes through ConsumeProduct: the gems come only with the completion,
            // and nothing stays flagged.
            float gems = CurrencyTool.Currency.GetValue(CurrencyType.Sapphire);
            PurchaseHelper.Purchase(PurchaseType.gems300discount);
            Assert.Equal(gems, CurrencyTool.Currency.GetValue(CurrencyType.Sapphire));

            LocalStore.CompletePurchase("gems300discount");
            Assert.Equal(gems + 300, CurrencyTool.Currency.GetValue(CurrencyType.Sapphire));
            Assert.False(PurchaseHelper.IsPurchased(PurchaseType.gems300discount));

            // A bomb pack grants its boosters once: a second payment for it adds nothing.
            float bombs = CurrencyTool.Currency.GetValue(CurrencyType.Bomb);
            for (int i = 0; i < 2; i++)
            {
                PurchaseHelper.Purchase(PurchaseType.bombpack10);
                LocalStore.CompletePurchase("bombpack10");
            }
            Assert.Equal(bombs + 10, CurrencyTool.Currency.GetValue(CurrencyType.Bomb));
            Assert.True(PurchaseHelper.IsPurchased(PurchaseType.bombpack10));
        }

        [Fact]
        public void SavedGameRestoresTheProgressOfTheSnapshot()
        {
            UseFreshFiles();
            byte[] levels = GamePrefs.GetLevels();
            levels[0] = 3;
            levels[1] = 2;
            GamePrefs.SetLevels(levels);
            GamePrefs.SelectedLevel = 2;
            CurrencyTool.Currency.SetValue(CurrencyType.Coins, 1234);
            GooglePlayServicesHelper.AutoSave();

            levels = GamePrefs.GetLevels();
            levels[1] = 3;
            levels[2] = 1;
            GamePrefs.SetLevels(levels);
            GamePrefs.SelectedLevel = 3;
            CurrencyTool.Currency.SetValue(CurrencyType.Coins, 5);

            GooglePlayServicesHelper.ShowSavedGames();
            levels = GamePrefs.GetLevels();
            Assert.Equal(new byte[] { 3, 2, 0 }, new[] { levels[0], levels[1], levels[2] });
            Assert.Equal(2, GamePrefs.SelectedLevel);
            Assert.Equal(1234f, CurrencyTool.Currency.GetValue(CurrencyType.Coins));
        }
    }
}
