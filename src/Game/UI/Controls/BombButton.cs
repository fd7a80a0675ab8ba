/*
 * Drives one of three special-ball buttons, chosen by Type. On enable, each button registers
 * itself in the static slot for its type and enables itself when the matching upgrade level is
 * above -1, or always when GamePrefs.BeginPokemonPage is positive. The label shows the stock of
 * that item, or "+" when the stock is zero. A click hides the bomb buttons. If the stock is zero
 * it freezes the balls and opens the shop; otherwise it hands a special type to the queue board
 * and shows the cancel button.
 */
using Assets.Game.Core;
using Assets.Game.Enums;
using Assets.Game.Queue;
using Assets.Game.Tools;
using Assets.Game.UI.Frames;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Controls
{
    public class BombButton : MonoBehaviour
    {
        /// <summary>
        /// These slots are overwritten by whichever button of that type was enabled most recently.
        /// </summary>
        public static BombButton FireButton;
        public static BombButton ElectroButton;
        public static BombButton MultyButton;
        [Mapping()]
        [SerializeField]
        private TextMeshProUGUI _countText;
        [Mapping()]
        [SerializeField]
        private Image _btnImg;
        [Mapping()]
        [SerializeField]
        private Image _shadowImg;
        [Mapping(".")]
        [SerializeField]
        private Button _btn;
        public SpecState Type;
        [Mapping(".")]
        public Transform ButtonTr;
        public Image[] AlphaRenderer;
        public TextMeshProUGUI[] AlphaTexts;
        public Sprite EnabledSprite;
        public Sprite DisabledSprite;

        void OnEnable()
        {
            bool isEnable = false;
            // Any Type other than the three listed leaves the button disabled and fills no static
            // slot.
            switch (Type)
            {
                case SpecState.Bomb:
                    FireButton = this;
                    
                    isEnable = PokemonTool.UpgradeLevel.GetValue(PokemonType.FireBoom) > -1;
                    break;
                case SpecState.Electro:
                    ElectroButton = this;
                    isEnable = PokemonTool.UpgradeLevel.GetValue(PokemonType.ChainLightning) > -1;
                    break;
                case SpecState.Multy:
                    MultyButton = this;
                    isEnable = PokemonTool.UpgradeLevel.GetValue(PokemonType.MultiColor) > -1;
                    break;
            }

            // A positive value here enables the button whatever the upgrade level is.
            if (GamePrefs.BeginPokemonPage > 0)
                isEnable = true;

            _btnImg.sprite = isEnable ? EnabledSprite : DisabledSprite;
            _shadowImg.enabled = isEnable;
            _countText.enabled = isEnable;
            _btn.interactable = isEnable;
            // The count is refreshed even when the button is disabled.
            RefreshCount();
        }

        /// <summary>
        /// Only alpha changes; each image's and text's RGB values are kept.
        /// </summary>
        public void SetAlpha(float alpha)
        {
            for (int i = 0; i < AlphaRenderer.Length; i++)
            {
                var image = AlphaRenderer[i];
                image.color = new Color(image.color.r, image.color.g, image.color.b, alpha);
            }

            for (int i = 0; i < AlphaTexts.Length; i++)
            {
                var text = AlphaTexts[i];
                text.color = new Color(text.color.r, text.color.g, text.color.b, alpha);
            }
        }

        public void RefreshCount()
        {
            switch (Type)
            {
                case SpecState.Multy:
                {
                    // A stock of zero shows "+" rather than 0, which matches OnBombClick opening
                    // the shop at zero.
                    _countText.text = CurrencyTool.Currency.GetValue(CurrencyType.Multy) == 0
                        ? "+"
                        : CurrencyTool.Currency.GetValue(CurrencyType.Multy).ToString();
                }
                    break;
                case SpecState.Bomb:
                    _countText.text = CurrencyTool.Currency.GetValue(CurrencyType.Bomb) == 0
                        ? "+"
                        : CurrencyTool.Currency.GetValue(CurrencyType.Bomb).ToString();
                    break;
                case SpecState.Electro:
                    _countText.text = CurrencyTool.Currency.GetValue(CurrencyType.Electro) == 0
                        ? "+"
                        : CurrencyTool.Currency.GetValue(CurrencyType.Electro).ToString();
                    break;
            }
        }

        private void ShowShop()
        {
            // The balls are frozen before the shop opens.
            Contracts.BallCollection.SetFreeze(true);
            FrameCanvasSystem.Instanse.ShowShopFromGame();
        }

        public void OnBombClick()
        {
            // These two steps run before the stock check, so they apply on both the shop path and
            // the activation path.
            QueueBoard.Instanse.SkipClick = true;
            GameFrame.Instanse.HideBombButtons();

            if (Type == SpecState.Multy)
            {
                if (CurrencyTool.Currency.GetValue(CurrencyType.Multy) == 0)
                {
                    ShowShop();
                    return;
                }
            }
            else if (Type == SpecState.Electro)
            {
                if (CurrencyTool.Currency.GetValue(CurrencyType.Electro) == 0)
                {
                    ShowShop();
                    return;
                }
            }
            else if (Type == SpecState.Bomb)
            {
                if (CurrencyTool.Currency.GetValue(CurrencyType.Bomb) == 0)
                {
                    ShowShop();
                    return;
                }
            }

            // Multy passes through unchanged, Electro becomes SpecElectro and Bomb becomes
            // SpecBomb.
            SpecState type = Type;
            switch (Type)
            {
                case SpecState.Electro:
                    type = SpecState.SpecElectro;
                    break;
                case SpecState.Bomb:
                    type = SpecState.SpecBomb;
                    break;
            }

            // No stock is deducted in this method.
            QueueBoard.Instanse.SetCurrentSpecType(type);
            GameFrame.Instanse.ShowCancelButton();
        }
    }
}
