/*
 * Fills one list row for a pokemon: sprite, token-coloured name and halos, description and current
 * skill value, plus the next level's value and a puzzle progress bar below max level. SetPokemon
 * reads level and puzzles through PokemonTool and remembers the type for the row's click handler.
 * It also toggles the upgrade or information button and sets the row's layout height. It returns
 * the progress bar's result, or false at max level.
 */
using Assets.Game.Core;
using Assets.Game.Core.Pooling.Base;
using Assets.Game.Enums;
using Assets.Game.UI.Frames;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.DataContracts;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Assets.Game.Tools;
using LayoutElement = UnityEngine.UI.LayoutElement;

namespace Assets.Game.UI.Controls
{
    public class PokemonControl : PoolingItemBase
    {
        [SerializeField]
        [Mapping(".", CanEmpty = true)]
        private Button _btn;

        [SerializeField]
        [Mapping("Menu_New")]
        private Transform _newLabel;

        [SerializeField, Mapping(CanEmpty = true)]
        private Transform _upgradeButton;

        [SerializeField, Mapping(CanEmpty = true)]
        private Transform _informationButton;

        private LayoutElement _layout;

        [Mapping(".")]
        public Transform Tr;
        public Image BorderImg;
        public Image Img;
        public Image ImgShadow;
        public Image[] HaloImages;
        public TextMeshProUGUI NameText;
        public TextMeshProUGUI DescriptionText;
        public TextMeshProUGUI CurrentNextText;
        public TokensControl TokensControl;
        public PuzzlesProgressBar PuzzlesProgressBar;
        public Image UpgradeTokenImage;
        private PokemonType? _currentPokemonType;
        private int _currentPokemonLevel;
        private int _currentPokemonPuzzles;
        private bool _setResult;

        /// <summary>
        /// When present, the row's own button opens the detail form for the type last passed to
        /// SetPokemon.
        /// </summary>
        void Awake()
        {
            if (_btn != null)
            {
                _btn.onClick.RemoveAllListeners();
                _btn.onClick.AddListener(OpenCurrentPokemon);
            }
        }

        public bool SetPokemon(PokemonType type)
        {
            if (!gameObject.activeSelf)
            {
                gameObject.SetActive(true);
            }

            if (_newLabel != null)
            {
                // The first display of a type marks it as looked at and shows the New label; every
                // later display hides the label.
                if (PokemonTool.LookedPokemons.GetValue(type) == false)
                {
                    PokemonTool.LookedPokemons.SetValue(type, true);
                    _newLabel.gameObject.SetActive(true);
                }
                else if (_newLabel.gameObject.activeSelf)
                {
                    _newLabel.gameObject.SetActive(false);
                }
            }

            var level = PokemonTool.UpgradeLevel.GetValue(type);
            var puzzles = PokemonTool.Puzzles.GetValue(type);
            _currentPokemonType = type;
            _currentPokemonLevel = level;
            _currentPokemonPuzzles = puzzles;

            var contract = DataBase.GetPokemons().GetById(type);

            Img.sprite = SpriteAccess.GetSprite(contract.Sprite);
            ImgShadow.sprite = Img.sprite;

            // The token colour tints border, halos and name; each halo keeps its own alpha.
            var token = PokemonTool.GetTokenType(type);
            var color = CurrencyTool.GetColor(token);
            if (BorderImg != null)
            {
                BorderImg.color = color;
            }
            for (var i = 0; i < HaloImages.Length; i++)
            {
                HaloImages[i].color = new Color(color.r, color.g, color.b, HaloImages[i].color.a);
            }
            NameText.text = TranslateHelper.GetTextValue(contract.Name);
            NameText.color = new Color(color.r, color.g, color.b);
            DescriptionText.text = TranslateHelper.GetTextValue(contract.Description);

            var upgradeLevel = PokemonTool.UpgradeLevel.GetValue(type);

            // Types whose enum name starts with Level hide the skill text, though it is still
            // assigned below.
            if (type.ToString().StartsWith("Level"))
            {
                CurrentNextText.gameObject.SetActive(false);
            }
            else if (!CurrentNextText.gameObject.activeSelf)
            {
                CurrentNextText.gameObject.SetActive(true);
            }

            CurrentNextText.text = PokemonTool.GetSkillValueString(type, upgradeLevel);

            // At max level only the current value is shown, and the information button replaces
            // the upgrade button.
            if (PokemonTool.IsMaxUpgradeLevel(type))
            {
                PuzzlesProgressBar.gameObject.SetActive(false);
                TokensControl.RefreshTokens(type);
                if (_upgradeButton != null)
                {
                    _upgradeButton.gameObject.SetActive(false);
                    // _informationButton is touched only when _upgradeButton exists, so both are
                    // expected together.
                    _informationButton.gameObject.SetActive(true);
                }
                SetLayoutHeight(180);
                _setResult = false;
            }
            else
            {
                // Below max level, the next level's value follows the current one after a space.
                CurrentNextText.text += (" " + PokemonTool.GetSkillValueString(type, upgradeLevel + 1, false));
                if (!PuzzlesProgressBar.gameObject.activeSelf)
                {
                    PuzzlesProgressBar.gameObject.SetActive(true);
                }

                var progressResult = PuzzlesProgressBar.SetPokemon(type);

                TokensControl.RefreshTokens(type);
                if (_upgradeButton != null)
                {
                    // The progress bar's result chooses between the upgrade button, which shows
                    // the next token's sprite, and the information button.
                    _upgradeButton.gameObject.SetActive(progressResult);
                    _informationButton.gameObject.SetActive(!progressResult);
                    if (progressResult)
                    {
                        var currentTokenType = PokemonTool.GetNextTokenType(type);
                        UpgradeTokenImage.sprite = SpriteAccess.GetSprite(currentTokenType.ToSpriteType());
                    }
                }
                SetLayoutHeight(210);

                _setResult = progressResult;
            }

            return _setResult;
        }

        /// <summary>
        /// Looks up the LayoutElement once and does nothing if the object has none.
        /// </summary>
        void SetLayoutHeight(float height)
        {
            if (_layout == null)
            {
                _layout = gameObject.GetComponent<LayoutElement>();
            }

            if (_layout != null)
            {
                _layout.minHeight = height;
            }
        }

        void OpenCurrentPokemon()
        {
            // _currentPokemonType is set only by SetPokemon; a click before that makes .Value
            // throw InvalidOperationException.
            FrameCanvasSystem.Instanse.ShowCurrentPokemonForm(_currentPokemonType.Value);
        }


    }
}
