/*
 * Draws one pooled shop tile for a PokemonStockItemInfo and handles its click. SetStockItem sorts
 * the entry into one of three kinds: an in-app purchase (no pokemon, purchase set), a currency
 * pack (no pokemon, no purchase) or a pokemon puzzle offer. SetAsLocked makes a fourth, locked
 * kind. Each setup begins with DisableAll, which hides every element and resets the button, then
 * turns on what that kind and the sold flag need. A real-money price shown while the store is not
 * connected is replaced by a ConnectionMachine status, which Update advances.
 */
using System;

using UnityEngine;
using UnityEngine.UI;

using TMPro;

using Assets.Game.Contracts.Infos;
using Assets.Game.Core;
using Assets.Game.Core.Pooling.Base;
using Assets.Game.Machines;
using Assets.Game.Tools;
using Assets.Game.UI.Controls.Enums;
using Assets.Game.UI.Frames;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.DataContracts;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;

namespace Assets.Game.UI.Controls.Pokemons {
    public class PokemonStockItem : PoolingItemBase {
        /// <summary>
        /// Selects the click branch and what EnableAll shows, so it must be set before EnableAll
        /// runs.
        /// </summary>
        private StockItemType                           _stockItemType;
        private Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums.PokemonType _pokemonType;
        private int                                     _puzzleCount;
        private ConnectionMachine                       _connection;
        private PokemonStockItemInfo                    _info;

        [Mapping(".")]
        public Image            BorderImg;

        [Mapping(".")]
        public Button           Btn;

        [Mapping]
        public TextMeshProUGUI  GetPriceText;

        [Mapping]
        public TextMeshProUGUI  TitleText;

        [Mapping]
        public Image            PokemonImg;

        [Mapping]
        public Image            CurrencyImg;

        [Mapping]
        public PuzzlesProgressBar PuzzlesProgressBar;

        [Mapping]
        public TextMeshProUGUI  PriceText;

        [Mapping]
        public Image            CheckImg;

        [Mapping]
        public TextMeshProUGUI  PuzzlesCountText;
        
        [Mapping]
        public Image            LockImg;

        [Mapping]
        public TextMeshProUGUI  LockText;

        [Mapping]
        public TextMeshProUGUI  ConnectionText;

        [Mapping]
        public Transform        DiscountBack;

        [Mapping("DiscountBack/DiscountText")]
        public TextMeshProUGUI  DiscountText;

        [Mapping]
        public TextMeshProUGUI  Menu_Free;


        /// <summary>
        /// Advances the connection status only while a connection is in progress, using local time.
        /// </summary>
        private void Update()
        {
            if (_connection != null && _connection.IsConnectionInProgress()) {
                _connection.OnUpdate(DateTime.Now);
            }
        }
        /// <summary>
        /// Only the tile whose entry has this purchase type marks it sold, submits the daily deals
        /// and returns true; every other tile, including one with no entry yet, returns false.
        /// </summary>
        public bool OnConsumed(Assets.Game.Enums.PurchaseType type)
        {
            if (_info != null && _info.Purchase == type)
            {
                _info.IsSold = true;
                PokemonTool.DailyDeals.Submit();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Routes the click by kind; a locked tile has no case here, and its button is disabled.
        /// </summary>
        public void OnPokemonStokItemClick() {
            switch (_stockItemType) {
                case StockItemType.Purchases:
                    PurchaseHelper.Purchase(_info.Purchase);
                    break;

                case StockItemType.BuyCurrency:
                    if (_info.IsSold == false) {
                        // A currency pack with no price is free: it is granted at once with the
                        // InAppPurchasesGift affiliation, marked sold and submitted, and the deals
                        // list is redrawn. A pack with a price goes to the buy frame instead.
                        if (_info.Price == null) {
                            CurrencyTool.AppendCurrency(Assets.Game.Enums.Affilation.InAppPurchasesGift, _info.GetPrice.Type, (float)_info.GetPrice.Value, 0.5f);
                            _info.IsSold = true;
                            PokemonTool.DailyDeals.Submit();
                            ShopPokemonFrame.Instance.RefreshDeals();
                        }
                        else {
                            ShopPokemonFrame.Instance.BuyFrame.SetStockItem(_info);
                        }
                    }
                    break;
                case StockItemType.Pokemon:
                    // An unsold pokemon offer opens the buy frame; once sold, a click opens that
                    // pokemon's form instead.
                    if (_info.IsSold == false) {
                        ShopPokemonFrame.Instance.BuyFrame.SetStockItem(_info);
                    }
                    else {
                        FrameCanvasSystem.Instanse.ShowCurrentPokemonForm(_info.Type);
                        ShopPokemonFrame.Instance.OnCurrentPokemonOpen();
                    }
                    break;
            }
        }
        /// <summary>
        /// stageToUnlock is zero-based and shown plus one: 0 appears as stage 1 in the translated
        /// Puzzles_Unlock text.
        /// </summary>
        public void SetAsLocked(int stageToUnlock) {
            DisableAll();
            _stockItemType = StockItemType.Lock;
            LockImg.enabled = true;
            LockText.enabled = true;
            LockText.text = string.Format(TranslateHelper.GetTextValue(LanguageItemType.Puzzles_Unlock), stageToUnlock + 1);
            Btn.interactable = false;
            BorderImg.color = GlobalTool.ConvertToColor(0, 35, 79);
        }
        /// <summary>
        /// Ends any pending connection status, then shows the computed price. The discount badge
        /// appears only for a discount above 0, e.g. 25 shows "25%"; otherwise it stays hidden from
        /// DisableAll.
        /// </summary>
        private void SetPrice() {
            if (_connection != null) {
                _connection.SetAsConnected();
            }
            PriceText.enabled = true;
            PriceText.text = CurrencyTool.GetCurrencyString(_info.Price.Type, _info.Price.CalcValue());
            if (_info.Price.Discount > 0)
            {
                DiscountBack.gameObject.SetActive(true);
                DiscountText.text = _info.Price.Discount + "%";
            }
        }
        /// <summary>
        /// Tiles are pooled, so DisableAll runs first to clear what the previous entry left; _info
        /// is stored before it for the later steps and the click handler.
        /// </summary>
        public void SetStockItem(PokemonStockItemInfo info) {
            _info = info;
            DisableAll();
            if (info.Type == Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums.PokemonType.None) {
                if (info.Purchase != Assets.Game.Enums.PurchaseType.None)
                {
                    _stockItemType = StockItemType.Purchases;
                    var purchaseName = PurchaseHelper.GetPurchaseName(info.Purchase);
                    // A purchase with no language name falls back to the reward amount from
                    // GetPrice.
                    if (purchaseName == LanguageItemType.None)
                    {
                        GetPriceText.text = CurrencyTool.GetCurrencyString(_info.GetPrice.Type, _info.GetPrice.CalcValue());
                    }
                    else
                    {
                        GetPriceText.text = TranslateHelper.GetTextValue(purchaseName);
                    }
                }
                else
                {
                    _stockItemType = StockItemType.BuyCurrency;
                    GetPriceText.text = CurrencyTool.GetCurrencyString(_info.GetPrice.Type, _info.GetPrice.CalcValue());
                }
                BorderImg.color = GlobalTool.ConvertToColor(0, 139, 255, 200);
                // Only the two currency-style kinds use EnableAll, after _stockItemType is set;
                // the pokemon branch enables its elements directly.
                EnableAll();
                CurrencyImg.sprite = SpriteAccess.GetSprite(info.Sprite);
            }
            else {
                _stockItemType = StockItemType.Pokemon;
                _pokemonType = info.Type;
                // The count is truncated to an int for display.
                _puzzleCount = (int)info.Count;
                PokemonContract contract = DataBase.GetPokemons().GetById(_pokemonType);
                // The border takes the color of the pokemon's token currency.
                Assets.Game.Enums.CurrencyType coinType = PokemonTool.GetTokenType(_pokemonType, -1);
                Color backColor = CurrencyTool.GetColor(coinType);
                BorderImg.color = backColor;
                TitleText.enabled = true;
                PokemonImg.enabled = true;
                TitleText.text = TranslateHelper.GetTextValue(contract.Name);
                PokemonImg.sprite = SpriteAccess.GetSprite(contract.Sprite);
                // The puzzle count is filled even for a sold offer, but it and the progress bar
                // are shown only while unsold.
                PuzzlesCountText.text = _puzzleCount.ToString();
                if (info.IsSold == false) {
                    PuzzlesCountText.enabled = true;
                    PuzzlesProgressBar.gameObject.SetActive(true);
                    PuzzlesProgressBar.SetPokemon(_pokemonType);
                }
            }
            // Sold tiles hide the price and show the check mark; unsold tiles with no Price show
            // the free label.
            if (info.IsSold == false) {
                PriceText.enabled = true;
                if (_info.Price != null) {
                    // Real-money price while the purchase service is not connected: the price is
                    // hidden, the connection text shown and the button disabled, so no purchase
                    // can start.
                    if (_info.Price.Type == Assets.Game.Enums.CurrencyType.Real && PurchaseHelper.IsConnected == false) {
                        if (_connection == null)
                        {
                            // Created once per tile and kept across pooled reuse.
                            _connection = new ConnectionMachine(ConnectionText);
                        }
                        PriceText.enabled = false;
                        ConnectionText.enabled = true;
                        Btn.interactable = false;
                    }
                    else {
                        SetPrice();
                    }
                }
                else {
                    PriceText.enabled = false;
                    Menu_Free.enabled = true;
                }
            }
            else {
                PriceText.enabled = false;
            }
            CheckImg.enabled = info.IsSold;
        }
        private void EnableAll() {
            // Visibility follows _stockItemType alone: for a purchase or currency pack, the reward
            // text, price and currency icon show, and the pokemon elements stay hidden.
            GetPriceText.enabled = _stockItemType != StockItemType.Pokemon && _stockItemType != StockItemType.Lock;
            TitleText.enabled = _stockItemType == StockItemType.Pokemon;
            PriceText.enabled = _stockItemType != StockItemType.Lock;
            PuzzlesCountText.enabled = _stockItemType == StockItemType.Pokemon;
            PokemonImg.enabled = _stockItemType == StockItemType.Pokemon;
            CurrencyImg.enabled = _stockItemType != StockItemType.Pokemon;
            PuzzlesProgressBar.gameObject.SetActive(_stockItemType == StockItemType.Pokemon);
        }
        /// <summary>
        /// The button is made interactable again because SetAsLocked and the connection case
        /// disable it. Any pending connection status is ended so a reused tile does not keep an old
        /// one running.
        /// </summary>
        private void DisableAll() {
            LockText.enabled = false;
            Menu_Free.enabled = false;
            Btn.interactable = true;
            UiTool.DisableText(GetPriceText);
            UiTool.DisableText(TitleText);
            PokemonImg.enabled = false;
            CurrencyImg.enabled = false;
            PuzzlesProgressBar.gameObject.SetActive(false);
            UiTool.DisableText(PriceText);
            CheckImg.enabled = false;
            UiTool.DisableText(PuzzlesCountText);
            LockImg.enabled = false;
            UiTool.DisableText(LockText);
            UiTool.DisableText(ConnectionText);
            DiscountBack.gameObject.SetActive(false);
            if (_connection != null)
            {
                _connection.SetAsConnected();
            }
        }
    }
}
