/*
 * A popup that lists the required and available amounts of one currency and offers a way to the
 * shop. SetCurrency fills both texts, plays a sound and shows the popup. OnEnable translates the
 * popup and turns raycast blocking on. Buy opens the shop scrolled to that currency and then hides
 * the popup, while back only hides it.
 */
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Frames;
using Assets.Game.UI.Frames.Base;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using Assets.Game.Core;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Controls
{
    public class NotEnoughtCurrencyControl : FrameBase
    {

        private CurrencyType _type;
        [Mapping]
        [SerializeField]
        private Button _buyButton;

        [Mapping]
        [SerializeField]
        private Button _backButton;
        public TMPro.TextMeshProUGUI RequiredText;
        public TMPro.TextMeshProUGUI AvailableText;
        void Awake()
        {
            this._buyButton.onClick.RemoveAllListeners();
            this._buyButton.onClick.AddListener(this.OnBuyClick);

            this._backButton.onClick.RemoveAllListeners();
            this._backButton.onClick.AddListener(this.OnBackClick);
        }
        void OnEnable()
        {
            this.Translate();
            this.GetComponent<CanvasGroup>().blocksRaycasts = true;
        }

        public void SetCurrency(CurrencyType type, int requiredValue)
        {
            _type = type;
            // The held amount is converted to int so it is formatted by GetCurrencyString the same
            // way as the required value.
            var myValue = Convert.ToInt32(CurrencyTool.Currency.GetValue(type));
            RequiredText.text = TranslateHelper.GetTextValue(LanguageItemType.Menu_Required) + " " + CurrencyTool.GetCurrencyString(type, requiredValue, true);
            AvailableText.text = TranslateHelper.GetTextValue(LanguageItemType.Menu_Available) + " " + CurrencyTool.GetCurrencyString(type, myValue, true);
            AudioAccess.PlaySound(SoundType.NotFoundMoney);
            this.gameObject.SetActive(true);
        }
        public void OnBackClick()
        {
            this.gameObject.SetActive(false);
        }

        public void OnBuyClick()
        {
            // The shop is opened and scrolled to _type before this popup hides, so SetCurrency
            // must have run first for the scroll to target the right currency.
            FrameCanvasSystem.Instanse.ShowShop().ScrollTo(this._type);
            OnBackClick();
        }
    }
}
