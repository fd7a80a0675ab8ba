/*
 * Runs the popup for buying one shop stock item, either pokemon puzzles or a currency pack.
 * SetStockItem opens and lays out the popup for the item. OnBuyClick charges the price unless the
 * item is free, grants the goods and marks the deal sold. For pokemon, closing waits for the
 * progress bar's OnEndChanged after its animation; for currency it starts at once. OnBuyEnd then
 * closes the popup and either opens the pokemon's form, when the purchase made it upgradable, or
 * raises OnBuy.
 */
using Assets.Game.Contracts.Infos;
using Assets.Game.Core;
using Assets.Game.Enums;
using Assets.Game.Quests;
using Assets.Game.Tools;
using Assets.Game.UI.Frames;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using System;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Controls.Pokemons
{
    public class BuyControl : MonoBehaviour
    {
        [Mapping(".")]
        public RectTransform Rect;
        [Mapping]
        public TextMeshProUGUI TitleText;
        [Mapping]
        public Image PokemonImg;
        [Mapping]
        public PuzzlesProgressBar PuzzlesProgressBar;
        [Mapping("BuyButton/PriceText")]
        public TextMeshProUGUI PriceText;
        [Mapping]
        public TextMeshProUGUI PuzzlesCountText;
        [Mapping("BuyButton")]
        public Button BuyBtn;

        [Mapping]
        public Transform DiscountBack;
        [Mapping("DiscountBack/DiscountText")]
        public TextMeshProUGUI DiscountText;
        [Mapping]
        public TextMeshProUGUI OldPriceText;

        public event Action OnBuy;

        [Mapping("PokemonImg")]
        [SerializeField]
        private Button _openPokemonButton;

        PokemonStockItemInfo _info;
        private bool _isActionInProcess;
        private bool _isPokemonReadyForUpgrade;
        void Awake()
        {
            BuyBtn.onClick.RemoveAllListeners();
            BuyBtn.onClick.AddListener(OnBuyClick);
            // The progress bar's end-of-animation event ends the purchase flow for pokemon items.
            PuzzlesProgressBar.ValueChangedControl.OnEndChanged += OnEndChanged;

            _openPokemonButton.onClick.RemoveAllListeners();
            _openPokemonButton.onClick.AddListener(OnOpenCurrentPokemonClick);
        }

        private void Update()
        {
            // Closes on any left-button release outside Rect, measured with the main camera.
            // Nothing happens while _isActionInProcess is set or when there is no main camera.
            if (Input.GetMouseButtonUp(0) && !_isActionInProcess && Camera.main != null)
            {
                if (!RectTransformUtility.RectangleContainsScreenPoint(Rect, Input.mousePosition, Camera.main))
                {
                    gameObject.SetActive(false);
                    AudioAccess.PlaySound(SoundType.DialogClose);
                }
            }
        }

        /// <summary>
        /// Re-enables buying and outside-click closing for the new item.
        /// </summary>
        void Open()
        {
            gameObject.SetActive(true);
            BuyBtn.interactable = true;
            _isActionInProcess = false;
            AudioAccess.PlaySound(SoundType.DialogOpen);
        }

        public void SetStockItem(PokemonStockItemInfo info)
        {
            Open();
            // The pokemon image opens a detail form only for real pokemon.
            _openPokemonButton.interactable = info.Type != PokemonType.None;

            _info = info;
            // Height is 430 for currency packs and 500 for pokemon, plus 40 when a discount badge
            // shows; a discounted pokemon gives 540.
            var discountHeight = 0;
            if (_info.Price != null && _info.Price.Discount > 0)
            {
                DiscountBack.gameObject.SetActive(true);
                DiscountText.text = string.Format("{0}%", _info.Price.Discount);
                discountHeight += 40;


                OldPriceText.gameObject.SetActive(true);
                // The old price shows Price.Value, while PriceText below shows Price.CalcValue().
                OldPriceText.text = CurrencyTool.GetCurrencyString(_info.Price.Type, _info.Price.Value);
            }
            else
            {
                DiscountBack.gameObject.SetActive(false);
                OldPriceText.gameObject.SetActive(false);
            }

            if (_info.Type == PokemonType.None)
            {
                Rect.sizeDelta = new Vector2(Rect.sizeDelta.x, 430 + discountHeight);
                // For a currency pack, the title is the amount it grants, taken from GetPrice.
                TitleText.text = CurrencyTool.GetCurrencyString(_info.GetPrice.Type, _info.GetPrice.CalcValue());
                PokemonImg.sprite = SpriteAccess.GetSprite(_info.Sprite);
                PuzzlesCountText.text = string.Empty;
                PuzzlesCountText.enabled = false;
                PuzzlesProgressBar.gameObject.SetActive(false);
            }
            else
            {
                Rect.sizeDelta = new Vector2(Rect.sizeDelta.x, 500 + discountHeight);
                var contract = DataBase.GetPokemons().GetById(info.Type);
                TitleText.text = TranslateHelper.GetTextValue(contract.Name);
                PokemonImg.sprite = SpriteAccess.GetSprite(contract.Sprite);
                PuzzlesCountText.text = info.Count.ToString();
                PuzzlesCountText.enabled = true;
                PuzzlesProgressBar.gameObject.SetActive(true);
                PuzzlesProgressBar.SetPokemon(info.Type);
            }

            if (_info.Price != null)
            {
                PriceText.text = CurrencyTool.GetCurrencyString(_info.Price.Type, info.Price.CalcValue());
            }
            else
            {
                // A null Price marks a free item.
                PriceText.text = TranslateHelper.GetTextValue(LanguageItemType.Menu_Free);
            }
        }

        void OnBuyClick()
        {
            _isPokemonReadyForUpgrade = false;
            // objectType names the purchase: the pokemon type, else the granted currency type,
            // else Unknown.
            var objectType = "Unknown";
            if (_info.Type != PokemonType.None)
            {
                objectType = _info.Type.ToString();
            }
            else if (_info.GetPrice != null)
            {
                objectType = _info.GetPrice.Type.ToString();
            }
            var affilation = Affilation.InAppPurchases;
            if (_info.Price == null)
            {
                affilation = Affilation.InAppPurchasesGift;
            }
            // Free items skip Purchase and are granted as gifts. A false Purchase result leaves
            // the popup open and the button enabled.
            if (_info.Price == null || CurrencyTool.Purchase(objectType, _info.Price))
            {
                BuyBtn.interactable = false;
                AudioAccess.PlaySound(SoundType.TakeMoney);
                if (_info.Type != PokemonType.None)
                {
                    PokemonTool.AppendPuzzles(affilation, _info.Type, (int)_info.Count);
                    _isPokemonReadyForUpgrade = PokemonTool.IsReadyForUpgrade(_info.Type);
                    _info.IsSold = true;
                    PokemonTool.DailyDeals.Submit();
                    // The bar animates to the new puzzle total over 0.5. _isActionInProcess blocks
                    // outside-click closing until the bar's OnEndChanged ends the flow.
                    PuzzlesProgressBar.MoveToValue(PokemonTool.Puzzles.GetValue(_info.Type), 0.5f);
                    _isActionInProcess = true;
                }
                else
                {
                    // Bomb packs go through AppendBombPack with the amount rounded to an int;
                    // other currencies go through AppendCurrency.
                    if (_info.GetPrice.Type == CurrencyType.Bomb)
                    {
                        CurrencyTool.AppendBombPack(affilation, Convert.ToInt32(_info.GetPrice.CalcValue()));
                    }
                    else
                    {
                        CurrencyTool.AppendCurrency(affilation, _info.GetPrice.Type, _info.GetPrice.CalcValue());
                    }

                    _info.IsSold = true;
                    PokemonTool.DailyDeals.Submit();
                    OnEndChanged();
                }
            }
        }

        void OnOpenCurrentPokemonClick()
        {
            FrameCanvasSystem.Instanse.ShowCurrentPokemonForm(_info.Type);
            ShopPokemonFrame.Instance.OnCurrentPokemonOpen();
        }

        void OnEndChanged()
        {
            StartCoroutine(OnBuyEnd());
        }

        IEnumerator OnBuyEnd()
        {
            // A 0.3 s pause before the popup closes.
            yield return new WaitForSeconds(0.3f);
            gameObject.SetActive(false);
            AudioAccess.PlaySound(SoundType.DialogClose);
            // An upgradable pokemon opens its form instead of raising OnBuy.
            if (_isPokemonReadyForUpgrade)
            {
                OnOpenCurrentPokemonClick();
            }
            else if (OnBuy != null)
            {
                OnBuy();
            }
            yield return null;
        }
    }
}
