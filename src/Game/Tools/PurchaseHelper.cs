using Assets.Game.Enums;
using Assets.Game.UI.Frames;
using Assets.GameIntegration.Access.Enums;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Assets.Game.Tools
{
    /// <summary>
    /// Facade over the app store. A product's SKU is its PurchaseType name. A paid purchase goes to
    /// GamePrefs.CheckPurchase, which flags non-consumables and hands consumables to
    /// ConsumeProduct; an unpaid one grants nothing.
    /// </summary>
    public static class PurchaseHelper
    {
        public static string CurrencyCode
        {
            get
            {
                return LocalStore.CurrencyCode;
            }
        }

        /// <summary>
        /// Turns true once OpenStore has connected; the frames poll it in Update.
        /// </summary>
        public static bool IsConnected
        {
            get
            {
                return LocalStore.IsConnected;
            }
        }

        public static void OpenStore()
        {
            LocalStore.Connect();
        }

        public static void Purchase(PurchaseType type)
        {
            LocalStore.Purchase(type.ToString(), OnPurchaseResult);
        }

        private static void OnPurchaseResult(string sku, bool paid)
        {
            if (!paid)
            {
                Debug.Log("Purchase not completed: " + sku);
                return;
            }
            GamePrefs.CheckPurchase((PurchaseType)Enum.Parse(typeof(PurchaseType), sku));
        }

        /// <summary>
        /// Non-consumables only: true when GamePrefs holds the product's purchase flag (the same
        /// list the cloud save carries). Consumables are never flagged, so they read false.
        /// </summary>
        public static bool IsPurchased(PurchaseType type)
        {
            return GamePrefs.GetPurchases().Contains(string.Format("Purchase_{0}", type));
        }

        /// <summary>
        /// Grants a paid consumable, then lets the shop tile that sold it mark itself sold.
        /// </summary>
        public static void ConsumeProduct(PurchaseType type)
        {
            switch (type)
            {
                case PurchaseType.restorehearts:
                    GamePrefs.RestoreAllHearts();
                    break;
                case PurchaseType.unblocklevels:
                    // The purchase is only started from the open LevelBlockWarningFrame, which sets
                    // Instance in Init.
                    LevelBlockWarningFrame.Instance.UnblockLevels();
                    break;
                case PurchaseType.gems100:
                case PurchaseType.gems100discount:
                    AppendGems(100);
                    break;
                case PurchaseType.gems300:
                case PurchaseType.gems300discount:
                    AppendGems(300);
                    break;
                case PurchaseType.gems500:
                case PurchaseType.gems500discount:
                    AppendGems(500);
                    break;
                case PurchaseType.gems900:
                case PurchaseType.gems900discount:
                    AppendGems(900);
                    break;
                case PurchaseType.gems2000:
                case PurchaseType.gems2000discount:
                    AppendGems(2000);
                    break;
                case PurchaseType.gems5000:
                case PurchaseType.gems5000discount:
                    AppendGems(5000);
                    break;
            }
            // The shop tile that sold the product marks itself sold.
            if (ShopPokemonFrame.Instance != null)
            {
                ShopPokemonFrame.Instance.OnConsumed(type);
            }
        }

        private static void AppendGems(int count)
        {
            CurrencyTool.AppendCurrency(Affilation.InAppPurchases, CurrencyType.Sapphire, count);
        }

        /// <summary>
        /// gemsN gives gemsNdiscount and bombpackN gives bombpackNdiscount; products without a
        /// discounted twin (bombpack5 and the rest) are returned unchanged.
        /// </summary>
        public static PurchaseType ConvertPurchaseToDiscount(PurchaseType type)
        {
            switch (type)
            {
                case PurchaseType.gems100:
                    return PurchaseType.gems100discount;
                case PurchaseType.gems300:
                    return PurchaseType.gems300discount;
                case PurchaseType.gems500:
                    return PurchaseType.gems500discount;
                case PurchaseType.gems900:
                    return PurchaseType.gems900discount;
                case PurchaseType.gems2000:
                    return PurchaseType.gems2000discount;
                case PurchaseType.gems5000:
                    return PurchaseType.gems5000discount;
                case PurchaseType.bombpack10:
                    return PurchaseType.bombpack10discount;
                case PurchaseType.bombpack30:
                    return PurchaseType.bombpack30discount;
                case PurchaseType.bombpack60:
                    return PurchaseType.bombpack60discount;
                default:
                    return type;
            }
        }

        /// <summary>
        /// The six gem packs take the six Gems sprites in order (the sprite amounts differ from the
        /// pack amounts); bomb packs share BombPack. Other products get Check, as in
        /// CurrencyTool.GetCurrencySpriteType.
        /// </summary>
        public static SpriteType GetPurchaseSprite(PurchaseType type)
        {
            switch (type)
            {
                case PurchaseType.gems100:
                case PurchaseType.gems100discount:
                    return SpriteType.Gems100;
                case PurchaseType.gems300:
                case PurchaseType.gems300discount:
                    return SpriteType.Gems500;
                case PurchaseType.gems500:
                case PurchaseType.gems500discount:
                    return SpriteType.Gems1200;
                case PurchaseType.gems900:
                case PurchaseType.gems900discount:
                    return SpriteType.Gems2500;
                case PurchaseType.gems2000:
                case PurchaseType.gems2000discount:
                    return SpriteType.Gems6500;
                case PurchaseType.gems5000:
                case PurchaseType.gems5000discount:
                    return SpriteType.Gems15000;
                case PurchaseType.bombpack5:
                case PurchaseType.bombpack10:
                case PurchaseType.bombpack30:
                case PurchaseType.bombpack60:
                case PurchaseType.bombpack10discount:
                case PurchaseType.bombpack30discount:
                case PurchaseType.bombpack60discount:
                    return SpriteType.BombPack;
                default:
                    return SpriteType.Check;
            }
        }

        /// <summary>
        /// The product's own text key, or None for products shown by the amount they give (the gem
        /// packs).
        /// </summary>
        public static LanguageItemType GetPurchaseName(PurchaseType type)
        {
            switch (type)
            {
                case PurchaseType.bombpack5:
                    return LanguageItemType.IAP_BOMBPACK5;
                case PurchaseType.bombpack10:
                case PurchaseType.bombpack10discount:
                    return LanguageItemType.IAP_BOMBPACK10;
                case PurchaseType.bombpack30:
                case PurchaseType.bombpack30discount:
                    return LanguageItemType.IAP_BOMBPACK30;
                case PurchaseType.bombpack60:
                case PurchaseType.bombpack60discount:
                    return LanguageItemType.IAP_BOMBPACK60;
                case PurchaseType.disableads:
                    return LanguageItemType.MENU_DISABLEADS;
                case PurchaseType.restorehearts:
                    return LanguageItemType.MENU_RESTOREHEALTH;
                default:
                    return LanguageItemType.None;
            }
        }
    }
}
