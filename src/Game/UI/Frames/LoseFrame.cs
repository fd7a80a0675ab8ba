/*
 * Runs the screen shown after a level is lost. OnFrameRefresh shows the level number one-based and
 * plays the loss sound only when the level differs from the one last shown. It shows the
 * time-expired notice for timed levels whose bar ran out, and offers the free-heart video only
 * while hearts are removable and needed. The static CheckNeedMoreHearts updates that button
 * through the instance saved on refresh, and does nothing before the first refresh. Buttons lead
 * to quests, the menu, a replay, quitting, or a rewarded video worth one heart.
 */
using Assets.Game.Core;
using Assets.Game.Enums;
using Assets.Game.Tools;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Controls.Pokemons;
using Assets.Game.UI.Frames.Base;
using Assets.GameIntegration.Access;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Frames
{
    public class LoseFrame : FrameBase
    {
        private static LoseFrame _instance;
        private TextMeshProUGUI _levelText;
        public GameObject ShowVideoButton;
        [Mapping]
        [SerializeField]
        private PokemonShopButton _shopButton;

        public GameObject TimeExpiredObj;
        /// <summary>
        /// Level this frame was last refreshed for. It starts at -1, so a refresh for any level
        /// index from 0 up plays the sound.
        /// </summary>
        int _selectedLevel = -1;

        public static void CheckNeedMoreHearts()
        {
            if (_instance != null)
                _instance.ShowVideoButton.SetActive(GamePrefs.IsHeartRemovable() && GamePrefs.IsNeedHearts());
        }

        protected override void OnFrameRefresh()
        {
            _instance = this;

            if (_levelText == null)
                _levelText = this.gameObject.transform.Find("LevelText").GetComponent<TextMeshProUGUI>();

            // SelectedLevel is zero-based, so index 0 is shown as level 1.
            _levelText.text = TranslateHelper.GetTextValue("Menu_EndLevel") + " " + (GamePrefs.SelectedLevel + 1);
            if (_selectedLevel != GamePrefs.SelectedLevel)
                AudioAccess.PlaySound(SoundType.Loss, false);

            _selectedLevel = GamePrefs.SelectedLevel;
            if (!GamePrefs.IsHeartRemovable())
                ShowVideoButton.SetActive(false);
            else
                ShowVideoButton.SetActive(GamePrefs.IsNeedHearts());

            TimeExpiredObj.SetActive(GamePrefs.IsTimeLevel(GamePrefs.SelectedLevel) && BallContainer.Instanse.PointBar.IsTimeExpired());

            _shopButton.RefreshShop();
        }

        public override void OnButtonClick(Button button)
        {
            switch (button.name)
            {
                case "QuestButton":
                    FrameCanvasSystem.Instanse.ShowQuests();
                    break;
                case "ExitButton":
                    Application.Quit();
                    break;
                case "MenuButton":
                    FrameCanvasSystem.Instanse.ShowSplash();
                    break;
                case "FreeHeartButton":
                    // The need for hearts is rechecked at click time. If it has passed, the button
                    // is hidden instead of loading a video.
                    if (GamePrefs.IsNeedHearts())
                        AdHelper.LoadRewardedVideo(new Price[] { new Price(CurrencyType.Hearts, 1) });
                    else
                        ShowVideoButton.SetActive(false);
                    break;
                case "ReplayButton":
                    BallContainer.Instanse.BeginGame(false);
                    break;
            }
        }
    }
}
