/*
 * Popup for forcing a new set of daily deals. Open sets the price and shows it on the button: free
 * until the "IsShopUpgradedTutorial" flag is stored, then the deals' Price in coins. OnForce pays,
 * stores the flag, regenerates the deals with GetDailyDeals(true), redraws the shop and closes. A
 * mouse release outside Rect closes the popup with no other effect.
 */
using System;
using Assets.Game.Core;
using Assets.Game.Core.Pooling.Base;
using Assets.Game.Tools;
using Assets.GameIntegration.Access;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Controls.Pokemons {
    public class RefreshActionControl : MonoBehaviour {

        [Mapping(".")]
        public RectTransform                                    Rect;
        [Mapping("ForceActionButton/PriceText")]
        public TextMeshProUGUI                                  PriceText;
        [Mapping]
        public Button                                           ForceActionButton;

        private Price _price;

        private void OnEnable() {
            // Clearing first keeps repeated enables from stacking OnForce handlers, which would
            // each charge on a single click.
            ForceActionButton.onClick.RemoveAllListeners();
            ForceActionButton.onClick.AddListener(OnForce);
        }
        private void Update() {
            if (Input.GetMouseButtonUp(0)) {
                // Without a main camera the outside check is skipped and the popup stays open.
                if (Camera.main != null
                    && RectTransformUtility.RectangleContainsScreenPoint(Rect, Input.mousePosition, Camera.main) == false) {
                    gameObject.SetActive(false);
                    AudioAccess.PlaySound(Assets.Game.Enums.SoundType.DialogClose);
                }
            }
        }
        public void Open() {
            // The price is fixed here, when the popup opens; OnForce charges this stored value.
            if (CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.GetBool("IsShopUpgradedTutorial", false) == false) _price = null;
            else {
                int price = PokemonTool.GetDailyDeals(false).Price;
                _price = new Price(Assets.Game.Enums.CurrencyType.Coins, price);

            }
            AudioAccess.PlaySound(Assets.Game.Enums.SoundType.DialogOpen);
            if (_price == null) {
                PriceText.text = TranslateHelper.GetTextValue(Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums.LanguageItemType.Menu_Free);
            }
            else {
                PriceText.text = CurrencyTool.GetCurrencyString(_price.Type, _price.Value);
            }
            gameObject.SetActive(true);
        }
        private void OnForce() {
            // A null price skips Purchase; a failed purchase leaves the deals and the popup
            // unchanged.
            if (_price == null || CurrencyTool.Purchase("ForceAction", _price)) {
                // Once the flag is stored, every later refresh costs coins.
                CodeStage.AntiCheat.ObscuredTypes.ObscuredPrefs.SetBool("IsShopUpgradedTutorial", true);
                AudioAccess.PlaySound(Assets.Game.Enums.SoundType.TakeMoney);
                PokemonTool.GetDailyDeals(true);
                UI.Frames.ShopPokemonFrame.Instance.RefreshDeals();
                gameObject.SetActive(false);
            }
        }
    }
}
