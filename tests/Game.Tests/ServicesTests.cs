/*
 * With a new prefs file, paying for the bomb pack twice adds ten bombs only once and leaves the
 * pack marked as purchased.
 */
using System;
using System.IO;
using Assets.Game.Enums;
using Assets.Game.Tools;
using UnityEngine.Purchasing;
using Xunit;

namespace Game.Tests
{
    public class ServicesTests
    {
        [Fact]
        public void BombPackIsGrantedOnce()
        {
            // A new directory for each run gives a prefs file that no earlier run has written.
            string dir = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            Environment.SetEnvironmentVariable("GAME_PREFS_FILE", Path.Combine(dir, "prefs.json"));
            PurchaseHelper.OpenStore();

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
    }
}
