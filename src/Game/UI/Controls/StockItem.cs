/*
 * A pooled stock tile with three child layouts: creature, purchase and unlock. The Set methods
 * choose between them. Each setter calls DisableAll first, directly or through SetPurchase, so a
 * reused tile shows nothing from its last use, and records its kind in _type. The purchase and
 * gift setters fill the purchase layout with the currency name, the amount and the sprite. The
 * gift setter then shows the price text again with the translated free label.
 */
using Assets.Game.Core;
using Assets.Game.Core.Pooling.Base;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Controls.Enums;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.Access.Enums;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Controls
{
    public class StockItem : PoolingItemBase
    {
        public GameObject PokemonObj, PurchaseObj, UnlockObj;
        public PurchaseType PurchaseType;

        #region Pokemon

        public TextMeshProUGUI PokemonTitleText;
        public Image PokemonImg;
        public PuzzlesProgressBar PokemonPuzzlesProgress;
        public TextMeshProUGUI PokemonPriceText;
        public Image PokemonCheckImg;
        public TextMeshProUGUI PuzzlesCountText;
        #endregion

        #region PurchaseItem
        public TextMeshProUGUI PurchaseNameText;
        public Image PurchaseImg;
        public TextMeshProUGUI PurchasePriceText;
        public TextMeshProUGUI PurchaseConnectingText;
        public Image PurchaseCheckImg;
        #endregion

        #region Unlock
        public TextMeshProUGUI UnlockText;
        #endregion

        private StockItemType _type;
        /// <summary>
        /// _getPrice holds the currency and amount the tile grants, as stored by SetPurchase.
        /// </summary>
        private Price _getPrice, _buyPrice;

        public void SetAsLocked(int stageToUnlock)
        {
            DisableAll();

            _type = StockItemType.Lock;
        }

        public void SetPokemon(PokemonType type, int count, Price buyPrice)
        {
            DisableAll();

            _type = StockItemType.Pokemon;

        }

        public void SetAsGiftCurrency(SpriteType sprite, Price getPrice)
        {
            _type = StockItemType.BuyCurrency;
            SetPurchase(sprite, getPrice);
            // Must follow SetPurchase, whose DisableAll hides the price text.
            PurchasePriceText.enabled = true;
            PurchasePriceText.text = TranslateHelper.GetTextValue(LanguageItemType.Menu_Free);
        }

        public void SetAsPurchase(PurchaseType purchaseType, SpriteType sprite, Price getPrice)
        {
            _type = StockItemType.Purchases;
            PurchaseType = purchaseType;

            SetPurchase(sprite, getPrice);
        }

        void SetPurchase(SpriteType sprite, Price getPrice)
        {
            DisableAll();

            _getPrice = getPrice;

            PurchaseObj.SetActive(true);
            // The name text is built from the granted currency type and amount.
            PurchaseNameText.text = CurrencyTool.GetCurrencyString(_getPrice.Type, _getPrice.Value);
            PurchaseImg.sprite = SpriteAccess.GetSprite(sprite);
        }

        /// <summary>
        /// Hides the three layouts and also the check marks, price and connecting texts, which each
        /// setter turns back on only where it needs them.
        /// </summary>
        private void DisableAll()
        {
            PokemonObj.SetActive(false);
            PurchaseObj.SetActive(false);
            UnlockObj.SetActive(false);

            PokemonCheckImg.enabled = false;
            PurchaseCheckImg.enabled = false;
            PurchasePriceText.enabled = false;
            PurchaseConnectingText.enabled = false;
        }
    }
}
