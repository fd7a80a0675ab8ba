/*
 * Game screen frame that saves the running game on application pause, on quit and on Escape, and
 * handles the menu and cancel-bomb buttons. It registers itself in the static Instanse on each
 * refresh, finds its "BoomButton" and "CancelBombButton" children on first need, and starts the
 * button animation on qualifying levels. Other code drives the cancel and boom buttons through the
 * public show and hide methods.
 */
using System;
using Assets.Game.Contracts;
using Assets.Game.Enums;
using Assets.Game.Queue;
using Assets.Game.Tools;
using Assets.Game.UI.Animations;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Frames.Base;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Frames
{
    public class GameFrame : FrameBase
    {
        /// <summary>
        /// Set in OnFrameRefresh, so it is null until a GameFrame has been refreshed once.
        /// </summary>
        public static GameFrame Instanse;

        public ButtonAnimation ButtonController;

        private BoomButton _boomButton;
        private GameObject _cancelButton;

        private void OnApplicationPause(bool isPaused)
        {
            // On pause, the game is saved only when QueueBoard exists and its ForceCount is
            // non-zero.
            if (isPaused &&
                QueueBoard.Instanse != null &&
                QueueBoard.Instanse.ForceCount != 0)
            {
                SaveGame();
            }
        }

        private void OnApplicationQuit()
        {
            SaveGame();
        }

        private void SaveGame()
        {
            // Exceptions during saving are logged and not rethrown, so pause and quit go on.
            try
            {
                // Nothing is saved unless a game has begun.
                if (BallContainer.Instanse != null && BallContainer.Instanse.IsGameBegin)
                {
                    GamePrefs.SaveGame(BallContainer.Instanse.Serialize());
                }
            }
            catch (Exception ex)
            {
                Debug.LogError(ex.Message);
            }
        }

        private void Update()
        {
            // GetKey is true on every frame the key is held; the camera check keeps the exit from
            // running while the camera position is changing.
            if (Input.GetKey(KeyCode.Escape) && !BallContainer.Instanse.IsCameraPositionChange())
            {
                GamePrefs.SaveGame(BallContainer.Instanse.Serialize());
                BallContainer.Instanse.OnGameEnd();
                BallContainer.Instanse.IsGameBegin = false;
                FrameCanvasSystem.Instanse.ShowSplash();
            }
        }

        protected override void OnFrameRefresh()
        {
            Instanse = this;

            if (_boomButton == null)
            {
                // Children are looked up by name once and cached; renaming a child breaks this
                // lookup.
                _boomButton = gameObject.transform.Find("BoomButton").GetComponent<BoomButton>();
            }

            if (_cancelButton == null)
            {
                _cancelButton = gameObject.transform.Find("CancelBombButton").gameObject;
            }

            HideCancelButton();
            HideBombButtons();

            // Only levels above 3 that are not time levels start the button animation, e.g. level
            // 4 when it is not a time level.
            if (GamePrefs.SelectedLevel > 3 && !GamePrefs.IsTimeLevel(GamePrefs.SelectedLevel))
            {
                ButtonController.BeginGameAnimation();
            }
        }

        public override void OnButtonClick(Button button)
        {
            base.OnButtonClick(button);

            switch (button.name)
            {
                case "MenuButton":
                    // QueueBoard's SkipClick flag is set before each of these button actions.
                    QueueBoard.Instanse.SkipClick = true;
                    ButtonController.BeginNextAnimation();
                    break;
                case "CancelBombButton":
                    QueueBoard.Instanse.SkipClick = true;
                    OnCancelClick();
                    break;
            }
        }

        private void OnCancelClick()
        {
            // Cancelling a bomb returns the board to SpecState.Simple and hides the cancel button.
            QueueBoard.Instanse.SetCurrentSpecType(SpecState.Simple);
            HideCancelButton();
        }

        public void AppendLines()
        {
        }

        public void TestEndGame()
        {
        }

        public void AppendBoom()
        {
        }

        public void AppendElectro()
        {
        }

        public void HideBombButtons()
        {
            ButtonController.CloseAll();
        }

        public void ShowCancelButton()
        {
            _cancelButton.SetActive(true);
        }

        public void HideCancelButton()
        {
            _cancelButton.SetActive(false);
        }

        public void DesroyAllBoom()
        {
        }

        public bool ShowBoomButton()
        {
            // Returns false and leaves the button unchanged when there are no special balls.
            if (BallCollection.HasSpecBalls())
            {
                _boomButton.gameObject.SetActive(true);
                _boomButton.Begin();
                return true;
            }

            return false;
        }
    }
}
