using Assets.Game.Core;
using Assets.Game.Tools;
using Assets.Game.UI.Controls.Pokemons;
using Assets.Game.UI.Frames.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Frames
{
    /// <summary>
    /// Main menu. On a first run it asks for the policy consent, then shows the tutorial once.
    /// </summary>
    public class SplashFrame : FrameBase
    {
        [Mapping]
        [SerializeField]
        private PokemonShopButton _pokemonShopButton;

        protected override void OnFrameRefresh()
        {
            // Refreshed while the menu is still open, before the policy or tutorial may replace it.
            _pokemonShopButton.RefreshShop();

            if (!GamePrefs.IsPolicyAccepted)
            {
                FrameCanvasSystem.Instanse.ShowPolicyFrame();
            }
            else if (GamePrefs.IsFirstTutor())
            {
                FrameCanvasSystem.Instanse.ShowTutor();
            }
        }

        public override void OnButtonClick(Button button)
        {
            base.OnButtonClick(button);

            switch (button.name)
            {
                case "PlayButton":
                    // The map opens on the saved game's level or the first unplayed one.
                    GamePrefs.CheckSelectedLevel();
                    FrameCanvasSystem.Instanse.ShowLevels();
                    break;
                case "SettingsButton":
                    FrameCanvasSystem.Instanse.ShowSettings();
                    break;
                case "QuestsButton":
                    FrameCanvasSystem.Instanse.ShowQuests();
                    break;
            }
        }
    }
}
