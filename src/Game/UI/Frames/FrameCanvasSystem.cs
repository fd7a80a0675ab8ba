/*
 * Switches the game's screens. On Start it registers each direct child that has a FrameBase, keyed
 * by the FrameTypes member matching the child's name, and then shows the Pegi frame. Most Show
 * methods go through ShowForm. ShowForm closes every active registered frame, logs the frame to
 * Firebase, pushes some types onto a back stack, opens the frame, sets up the camera and
 * backgrounds, and refreshes the frame. OnCloseButton uses that stack to go back, falling back to
 * the splash screen. Update advances game time and ad retrieval every frame.
 */
using Assets.Game.Contracts;
using Assets.Game.Core;
using Assets.Game.Enums;
using Assets.Game.Queue;
using Assets.Game.Tools;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Controls.Pokemons;
using Assets.Game.UI.Frames.Base;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Game.UI.Frames
{
    public class FrameCanvasSystem : MonoBehaviour
    {
        public static FrameCanvasSystem Instanse;
        public static bool IsBlocked
        {
            get
            {
                return AdHelper.VideoAd.LoadingProgress;
            }
        }

        [SerializeField]
        [Mapping]
        private CollectStarsForOpenFrame _collectStarsForOpenFrame;

        /// <summary>
        /// Filled once in Start from the child objects; every frame shown later must have an entry
        /// here.
        /// </summary>
        private Dictionary<FrameTypes, FrameBase> _frames;

        public Quests.Controls.QuestScore QuestScore;
        public OpenChestControl OpenChestFrame;
        public FoundedPokemonControl FoundedPokemonFrame;
        public NotEnoughtCurrencyControl NotEnoughtFrame;
        public GameObject GiftsFrame;
        public GameObject LoadingVideoFrame;
        public GameObject GetGiftFrame;
        public Camera GameCamera;
        public Canvas GameCanvas;
        public GameObject WavesObject, BackGround, TopFrame;

        /// <summary>
        /// Back stack: only the types listed in ShowForm, plus GameFrame from ShowShopFromGame, are
        /// pushed.
        /// </summary>
        private Stack<FrameTypes> _prevStack = new Stack<FrameTypes>();

        public FrameBase CurrentFrame;

        void Start()
        {
            Instanse = this;

            if (_frames == null)
            {
                var frames = new Dictionary<FrameTypes, FrameBase>();
                foreach (Transform tr in gameObject.transform)
                {
                    var frame = tr.GetComponent<FrameBase>();
                    if (frame == null)
                    {
                        continue;
                    }

                    // Enum.Parse throws if a child's name is not a FrameTypes member, and Add
                    // throws if two children share a name.
                    var key = (FrameTypes)Enum.Parse(typeof(FrameTypes), frame.name);
                    frames.Add(key, frame);
                }

                _frames = frames;
            }

            ShowForm(FrameTypes.PegiFrame);
        }

        void Update()
        {
            Core.GameTime.UpdateTime();
            AdHelper.RetriveAds(DateTime.Now);
        }

        public void ShowCollectStarForOpen(string starsText)
        {
            _collectStarsForOpenFrame.Open(starsText);
        }

        public bool CheckHeartsLoss()
        {
            if (GamePrefs.GetCurrentHearts() <= 0)
            {
                ShowForm(FrameTypes.HeartsLossFrame);
                return true;
            }

            return false;
        }

        private void OnShowForm(FrameTypes type)
        {
            // Every shown frame switches the canvas to camera space.
            GameCanvas.renderMode = RenderMode.ScreenSpaceCamera;

            switch (type)
            {
                case FrameTypes.WinFrame:
                case FrameTypes.LoseFrame:
                case FrameTypes.SplashFrame:
                case FrameTypes.QuestsFrame:
                    // The quest score panel appears over win, lose, splash and quests frames: with
                    // a close button on the splash frame and a leaderboard button on the others.
                    QuestScore.gameObject.SetActive(true);
                    if (type == FrameTypes.SplashFrame)
                    {
                        QuestScore.SetCloseButtonVisible();
                    }
                    else
                    {
                        QuestScore.SetLeaderBoardButtonVisible();
                    }
                    break;

                default:
                    QuestScore.gameObject.SetActive(false);
                    break;
            }

            switch (type)
            {
                // Game, tutorial and Pegi frames use an orthographic camera on black, with the
                // background only for the game frame; all others use a perspective camera with
                // waves and the top frame.
                case FrameTypes.GameFrame:
                case FrameTypes.TutorFrame:
                case FrameTypes.PegiFrame:
                    WavesObject.SetActive(false);
                    BackGround.SetActive(type == FrameTypes.GameFrame);
                    TopFrame.SetActive(false);
                    GameCamera.orthographic = true;
                    GameCamera.backgroundColor = Color.black;
                    GameCamera.orthographicSize = 427;
                    break;

                default:
                    GameCamera.orthographic = false;
                    GameCamera.fieldOfView = 60.4727f;
                    GameCamera.backgroundColor = GlobalTool.ConvertToColor(19, 37, 84);
                    GameCamera.transform.position = new Vector3(0, 0, -100);
                    WavesObject.SetActive(true);
                    BackGround.SetActive(false);
                    TopFrame.SetActive(true);
                    break;
            }
        }

        /// <summary>
        /// Returns the key of the last active frame closed in dictionary order, or null when none
        /// was open.
        /// </summary>
        public FrameTypes? CloseAll()
        {
            FrameTypes? result = null;
            foreach (var entry in _frames)
            {
                if (entry.Value.gameObject.activeSelf)
                {
                    entry.Value.CloseFrame();
                    result = entry.Key;
                }
            }

            return result;
        }

        private FrameBase ShowForm(FrameTypes type)
        {
            // Closes every registered frame first, so only the new one stays open.
            CloseAll();
            FirebaseTool.ShowFrame(type);

            switch (type)
            {
                case FrameTypes.WinFrame:
                case FrameTypes.LoseFrame:
                case FrameTypes.LevelsFrame:
                case FrameTypes.SplashFrame:
                case FrameTypes.SettingsFrame:
                case FrameTypes.PokeballsFrame:
                case FrameTypes.ShopPokemonFrame:
                    // Each show pushes again even if the type is already on top; OnCloseButton
                    // pops one matching entry.
                    _prevStack.Push(type);
                    break;
            }

            return ShowFormFromIndex(type);
        }

        private FrameBase ShowFormFromIndex(FrameTypes formIndex)
        {
            // Throws KeyNotFoundException if no child was registered for this type.
            var frame = _frames[formIndex];
            frame.OpenFrame();

            OnShowForm(formIndex);
            CurrentFrame = frame;
            // Refreshed last, after the camera is set up and CurrentFrame points at it.
            frame.RefreshFrame();

            return frame;
        }

        public void ClearStackWithoutFirst()
        {
            // Keeps only the bottom entry, the frame a close will fall back to.
            while (_prevStack.Count > 1)
            {
                _prevStack.Pop();
            }
        }

        /// <summary>
        /// Example: after ShowSplash and ShowLevels the stack holds Splash and Levels. Closing pops
        /// Levels, which matches the closed frame, then pops Splash and shows it, which pushes
        /// Splash again.
        /// </summary>
        public void OnCloseButton()
        {
            var prevState = CloseAll();
            if (_prevStack.Count > 0)
            {
                if (prevState == _prevStack.Peek() && prevState.HasValue)
                {
                    _prevStack.Pop();
                }
                if (_prevStack.Count > 0)
                {
                    ShowForm(_prevStack.Pop());
                }
                else
                {
                    ShowSplash();
                }
            }
            else
            {
                ShowSplash();
            }

            if (BallCollection.IsFreeze)
            {
                BallCollection.SetFreeze(false);
                QueueBoard.Instanse.SkipClick = true;
            }
        }

        public void ShowSplash()
        {
            // The splash frame is the root: clearing first leaves it alone on the stack after
            // ShowForm pushes it.
            _prevStack.Clear();
            ShowForm(FrameTypes.SplashFrame);
        }

        public void ShowPolicyFrame()
        {
            ShowForm(FrameTypes.PolicyFrame);
        }

        public void ShowTickets()
        {
            ShowForm(FrameTypes.ChangeStateFrame);
        }

        public void ShowLoseForm()
        {
            _prevStack.Clear();
            ShowForm(FrameTypes.LoseFrame);
            // Logs the level's end with 0 after the lose frame is shown.
            FirebaseTool.LogLevelEnd(GamePrefs.SelectedLevel, 0);
        }

        public void ShowNotEnoughtCurrency(CurrencyType type, int requiredValue)
        {
            // These overlays are set up directly without ShowForm, so open frames and the back
            // stack are left as they are.
            NotEnoughtFrame.SetCurrency(type, requiredValue);
        }

        public void ShowFoundedPokemonFrame(PokemonType type)
        {
            FoundedPokemonFrame.SetPokemon(type);
        }

        public void ShowCurrentPokemonForm(PokemonType type)
        {
            (ShowForm(FrameTypes.CurrentPokemonFrame) as CurrentPokemonFrame).SetPokemon(type);
        }

        public void ShowPokeballsForm()
        {
            ShowForm(FrameTypes.PokeballsFrame);
        }

        public void ShowGameForm()
        {
            _prevStack.Clear();
            // Clearing the stack means a later close from the game falls back to the splash frame.
            ShowForm(FrameTypes.GameFrame);

            // Closed here because it is opened outside ShowForm.
            if (FoundedPokemonFrame.gameObject.activeSelf)
            {
                FoundedPokemonFrame.CloseFrame();
            }
        }

        public void ShowWinForm()
        {
            _prevStack.Clear();
            // Set before ShowForm, so the win frame sees it during its OpenFrame and RefreshFrame
            // calls.
            Frames.WinFrame.IsBegin = true;
            ShowForm(FrameTypes.WinFrame);
        }

        public void ShowShopFromGame()
        {
            // GameFrame goes under the shop so closing the shop returns to the game; GameFrame is
            // not pushed again when shown, so the stack is empty afterwards.
            _prevStack.Push(FrameTypes.GameFrame);

            (ShowForm(FrameTypes.ShopPokemonFrame) as ShopPokemonFrame).ScrollToBuyBombs();
        }

        public void ShowShopFrame()
        {
            ShowForm(FrameTypes.ShopFrame);
        }

        public ShopPokemonFrame ShowShop()
        {

            // The direct cast throws InvalidCastException if the registered frame is not a
            // ShopPokemonFrame.
            return (ShopPokemonFrame)ShowForm(FrameTypes.ShopPokemonFrame);
        }

        public void ShowLanguageForm()
        {
            ShowForm(FrameTypes.LanguageFrame);
        }

        public TutorFrame ShowTutor()
        {
            return (TutorFrame)ShowForm(FrameTypes.TutorFrame);
        }

        public QuestsFrame ShowQuests()
        {
            return (QuestsFrame)ShowForm(FrameTypes.QuestsFrame);
        }

        public void ShowLevels()
        {
            ShowForm(FrameTypes.LevelsFrame);
        }

        public void ShowSettings()
        {
            ShowForm(FrameTypes.SettingsFrame);
        }
    }
}
