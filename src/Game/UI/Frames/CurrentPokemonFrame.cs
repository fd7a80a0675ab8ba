/*
 * Shows one pokemon's upgrade state and sells its next upgrade, either for one token of the next
 * token type or for a sapphire force price. SetPokemon must run before any click, since it sets
 * _type, the prices and the button states, and clears the busy flag. A paid click goes through
 * OnUpgrade, which spends puzzles and upgrades the pokemon. It then either animates
 * PuzzlesProgressBar when forced or fires the end handler at once. The end handler plays sound and
 * particles, and after 0.9 seconds SetPokemon redraws the frame; clicks are ignored until that
 * redraw.
 */
using System.Collections;
using Assets.Game.Core;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Frames.Base;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Frames
{
    public class CurrentPokemonFrame : FrameBase
    {
        [Mapping]
        public PuzzlesProgressBar PuzzlesProgressBar;

        /// <summary>
        /// Sapphire price of forcing the next upgrade, read from the current upgrade contract in
        /// SetPokemon.
        /// </summary>
        private int _forcePrice;
        private CurrencyType _upgradeTokenType;

        private PokemonType _type;
        /// <summary>
        /// True from OnUpgrade until SetPokemon runs again, blocking repeat purchases during the
        /// animation.
        /// </summary>
        private bool _isProcess;

        public PokemonControl Pokemon;
        public CurrencyControl TokenControl;

        public GameObject ArrowContainer;
        public ButtonActivateControl ForceButton;
        public ButtonActivateControl UpgradeButton;
        public TextMeshProUGUI ForceText;
        public TextMeshProUGUI UpgradeText;

        public Image UpgradeRune;
        public ParticleSystem[] UpgradeParticles;

        protected override void OnFrameBegin()
        {
            // Subscribed in OnFrameBegin, which FrameBase runs once, so the handler is attached
            // only once.
            PuzzlesProgressBar.ValueChangedControl.OnEndChanged += ValueChangedControl_OnEndChanged;
        }

        private void ValueChangedControl_OnEndChanged()
        {
            AudioAccess.PlaySound(SoundType.QuestLevelUp, true);
            // Read after UpgradePokemon, so it uses the new level: reaching level 2 plays
            // UpgradeParticles[1].
            UpgradeParticles[PokemonTool.UpgradeLevel.GetValue(_type) - 1].Play();
            StartCoroutine(OnUpgradeEnd());
        }

        private IEnumerator OnUpgradeEnd()
        {
            // Lets the particles and sound play before redrawing with the new level.
            yield return new WaitForSeconds(0.9f);
            SetPokemon(_type);
            yield return null;
        }

        public override void OnButtonClick(Button button)
        {
            if (_isProcess)
            {
                return;
            }

            base.OnButtonClick(button);

            // Built before the upgrade, so it names the level being bought from, e.g. "FireBoom_1"
            // for a level 1 FireBoom.
            string itemName = string.Format(
                "{0}_{1}",
                _type,
                PokemonTool.UpgradeLevel.GetValue(_type));

            switch (button.name)
            {
                case "ForceButton":
                    if(CurrencyTool.Purchase(itemName, new Price(CurrencyType.Sapphire,_forcePrice)))
                    {
                        OnUpgrade(itemName, true);
                    }
                    break;

                case "UpgradeButton":
                    if(CurrencyTool.Purchase(itemName, new Price(_upgradeTokenType,1)))
                    {
                        OnUpgrade(itemName, false);
                    }
                    break;
            }
        }

        private void OnUpgrade(string itemName, bool isForce)
        {
            _isProcess = true;

            int neededPuzzles = PokemonTool.GetCurrentUpgradeContract(_type).PuzzleCount;
            // Never spends more than owned: with 10 needed and 6 owned, 6 are spent.
            int spentPuzzles = Mathf.Min(neededPuzzles, PokemonTool.Puzzles.GetValue(_type));

            PokemonTool.SpendPuzzles(
                itemName: itemName,
                type: _type,
                count: spentPuzzles);

            PokemonTool.UpgradePokemon(_type);

            if (isForce)
            {
                // A forced upgrade fills the bar to the needed count, and the bar's end event then
                // runs the handler.
                PuzzlesProgressBar.MoveToValue(neededPuzzles, 1.5f);
            }
            else
            {
                // Token upgrades skip the bar animation and go straight to the end handler.
                ValueChangedControl_OnEndChanged();
            }
        }

        public void SetPokemon(PokemonType type)
        {
            _isProcess = false;
            _type = type;

            bool isPokemonUpgradeActive = Pokemon.SetPokemon(type);

            if (PokemonTool.IsMaxUpgradeLevel(type))
            {
                UpgradeButton.gameObject.SetActive(false);
                ForceButton.gameObject.SetActive(false);
                TokenControl.gameObject.SetActive(false);
            }
            else
            {
                if (!UpgradeButton.gameObject.activeSelf)
                {
                    UpgradeButton.gameObject.SetActive(true);
                }

                if (!ForceButton.gameObject.activeSelf)
                {
                    ForceButton.gameObject.SetActive(true);
                }

                if (!TokenControl.gameObject.activeSelf)
                {
                    TokenControl.gameObject.SetActive(true);
                }

                _upgradeTokenType = PokemonTool.GetNextTokenType(type);
                TokenControl.ChangeCurrency(_upgradeTokenType);

                UpgradeRune.sprite = SpriteAccess.GetSprite(_upgradeTokenType.ToSpriteType());
                UpgradeButton.SetButtonActive(isPokemonUpgradeActive);


                _forcePrice = PokemonTool.GetCurrentUpgradeContract(type).ForcePrice;

                ArrowContainer.SetActive(false);
                if (isPokemonUpgradeActive)
                {
                    // For these two types, while the first token is due and an upgrade is
                    // possible, the force button is hidden and the arrow hint is shown.
                    if (_upgradeTokenType == CurrencyType.Rune0)
                    {
                        if (type == PokemonType.FireBoom || type == PokemonType.LaserAim)
                        {
                            ForceButton.gameObject.SetActive(false);
                            ArrowContainer.SetActive(true);
                        }
                    }

                    // The force label reads Menu_Upgrade when an upgrade is possible and
                    // Menu_Force otherwise, and both are followed by the sapphire price.
                    ForceText.text = TranslateHelper.GetTextValue(LanguageItemType.Menu_Upgrade) + " " +
                                     CurrencyTool.GetCurrencyString(CurrencyType.Sapphire, _forcePrice);

                    UpgradeText.color = Color.white;
                }
                else
                {
                    ForceText.text = TranslateHelper.GetTextValue(LanguageItemType.Menu_Force) + " " +
                                     CurrencyTool.GetCurrencyString(CurrencyType.Sapphire, _forcePrice);

                    // Greys the upgrade label when the pokemon cannot be upgraded yet.
                    UpgradeText.color = GlobalTool.ConvertToColor(125, 125, 125);
                }
            }
        }
    }
}
