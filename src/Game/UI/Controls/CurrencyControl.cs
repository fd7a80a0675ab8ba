/*
 * Shows one currency's icon and amount. A static list holds the enabled instances, so RefreshAll
 * can notify every control showing a given currency. A rise animates from the previous value to
 * the new one through ChangeValueControl, with a sound unless the call is silent. A fall or an
 * unchanged value just rewrites the text. The optional button opens the shop scrolled to this
 * currency.
 */
using Assets.Game.Core;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Animations;
using Assets.Game.UI.Frames;
using Assets.GameIntegration.Access;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Controls
{
    [RequireComponent(typeof(ChangeValueControl))]
    public class CurrencyControl : MonoBehaviour
    {
        /// <summary>
        /// Instances join this list in OnEnable and leave it in OnDisable. Disabled controls miss
        /// RefreshAll and read the current value again when they are next enabled.
        /// </summary>
        private static List<CurrencyControl> _currencies = new List<CurrencyControl>();

        [Mapping(".")]
        public ChangeValueControl ChangeValueControl;
        [Mapping(".", CanEmpty = true)]
        public Button Btn;
        public CurrencyType Type;
        [Mapping()]
        public Image Image;
        [Mapping()]
        public TextMeshProUGUI Count;

        private float _prevValue;

        public static void RefreshAll(CurrencyType type, float time, bool isSilent)
        {
            for (int i = 0; i < _currencies.Count; i++)
            {
                var item = _currencies[i];
                if (item.Type == type)
                    item.OnCurrencyChanged(time, isSilent);
            }
        }

        void Awake()
        {
            if (Btn != null)
                Btn.onClick.AddListener(OnButtonClick);
            // Each animation step updates both _prevValue and the text.
            ChangeValueControl.OnIntValueChanged += ChangeValueControl_OnIntValueChanged;

            // Applies the Inspector Type, which sets the sprite, the text color and the shown
            // value.
            ChangeCurrency(Type);
        }

        void OnEnable()
        {
            _currencies.Add(this);
            RefreshCurrency();
        }

        void OnDisable()
        {
            _currencies.Remove(this);
        }

        public void ChangeCurrency(CurrencyType type)
        {
            Type = type;
            Image.sprite = SpriteAccess.GetSprite(Type.ToSpriteType());
            Count.color = CurrencyTool.GetColor(Type);
            RefreshCurrency();
        }

        private void OnCurrencyChanged(float time, bool isSilent)
        {
            var currentValue = CurrencyTool.Currency.GetValue(Type);

            // Example: with a previous value of 100, a new value of 150 animates from 100 to 150,
            // while a new value of 80 shows 80 at once.
            if (currentValue > _prevValue)
            {
                if (!isSilent)
                {
                    // A sound failure is swallowed so the count still animates.
                    try
                    {
                        if (Type == CurrencyType.Coins)
                            AudioAccess.PlaySound(Assets.Game.Enums.SoundType.GotMoney, false);
                        else
                            AudioAccess.PlaySound(Assets.Game.Enums.SoundType.GotCristalls, false);
                    }
                    catch { }
                }
                ChangeValueControl.MoveToValue(_prevValue, currentValue, time, 0);
            }
            else
            {
                RefreshCurrency();
            }

            // Set straight away, so another change arriving mid-animation measures its rise from
            // the new total; the animation callback then overwrites it with each step.
            _prevValue = currentValue;
        }

        private void ChangeValueControl_OnIntValueChanged(int currentValue)
        {
            _prevValue = currentValue;
            Count.text = currentValue.ToString();
        }

        private void RefreshCurrency()
        {
            _prevValue = CurrencyTool.Currency.GetValue(Type);
            Count.text = _prevValue.ToString();
        }

        private void OnButtonClick()
        {
            // Opens the shop and scrolls it to this control's currency.
            FrameCanvasSystem.Instanse.ShowShop().ScrollTo(Type);
        }
    }
}
