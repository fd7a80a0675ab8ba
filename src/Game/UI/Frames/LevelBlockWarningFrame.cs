/*
 * Shows the warning raised when the player tries to move past a blocked level page, and drives the
 * paid unlock. LevelsFrame opens this frame and then calls Init, which records the page and
 * whether all its levels are played, and switches the Unblock button between its active and
 * disabled looks. Pressing Unblock buys at once when PurchaseHelper reports a connection.
 * Otherwise it opens the store, shows the connection panel, and lets Update poll a
 * ConnectionMachine each frame until the connection appears and the purchase is made. The
 * _beginStore flag links the click handler and Update.
 */
using Assets.Game.Enums;
using Assets.Game.Machines;
using Assets.Game.Tools;
using Assets.Game.UI.Frames.Base;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Frames
{
    public class LevelBlockWarningFrame : FrameBase
    {
        /// <summary>
        /// Assigned in Init, so it holds the most recently initialised instance.
        /// </summary>
        public static LevelBlockWarningFrame Instance;
        private int _currentPage;
        private bool _isAllLevelsPlayed;
        public TextMeshProUGUI StarsCountText;

        public Image UnlockButtonImage;
        public Image UnLockImage;
        public Sprite ActiveButtonSprite;
        public Sprite DisabledButtonSprite;

        public Color DisabledColor = new Color(0.5f, 0.5f, 0.5f);
        public Color ActiveColor = new Color(0.113725491f, 0.7019608f, 0.78039217f);

        private ConnectionMachine _connectionMachine;
        /// <summary>
        /// True while waiting for a store connection after Unblock was pressed. It gates the
        /// polling in Update and makes further Unblock clicks return early.
        /// </summary>
        private bool _beginStore;

        public TextMeshProUGUI ConnectionText;
        public GameObject ConnFrame;

        private void Update()
        {
            if (_beginStore)
            {
                // The machine is created on the first click that finds no connection, before
                // _beginStore is set, so it exists whenever this branch runs.
                _connectionMachine.OnUpdate(DateTime.Now);

                if (PurchaseHelper.IsConnected)
                {
                    ConnFrame.SetActive(false);
                    // The flag is cleared before purchasing so the purchase fires once rather than
                    // on every later frame.
                    _beginStore = false;
                    PurchaseHelper.Purchase(PurchaseType.unblocklevels);
                }
            }
        }

        public void Init(string starsText, int currentPage, bool isAllLevelsPlayed)
        {
            Instance = this;
            // Resetting here drops any store wait left over from an earlier opening of the frame.
            _beginStore = false;
            ConnFrame.SetActive(false);
            StarsCountText.text = starsText;
            _currentPage = currentPage;
            _isAllLevelsPlayed = isAllLevelsPlayed;

            if (_isAllLevelsPlayed)
            {
                UnlockButtonImage.sprite = ActiveButtonSprite;
                UnLockImage.color = ActiveColor;
            }
            else
            {
                UnlockButtonImage.sprite = DisabledButtonSprite;
                UnLockImage.color = DisabledColor;
            }
        }

        public void UnblockLevels()
        {
            // Targets the level just past the current page: with LevelsPerPage 12 and page index 2
            // (levels 24 to 35), lvlNumber is 36.
            int lvlNumber = GamePrefs.LevelsPerPage * (_currentPage + 1);
            GamePrefs.SelectedLevel = lvlNumber;
            GamePrefs.OnWinGame(GamePrefs.SelectedLevel, 1);
            BallContainer.Instanse.BeginGame(false);
        }

        public override void OnButtonClick(Button button)
        {
            switch (button.name)
            {
                case "UnblockButton":
                    // Ignored until every level on the page is played, and while a store wait is
                    // already running.
                    if (_isAllLevelsPlayed == false || _beginStore) return;

                    if (!PurchaseHelper.IsConnected)
                    {
                        ConnFrame.SetActive(true);
                        if (_connectionMachine == null)
                            _connectionMachine = new ConnectionMachine(ConnectionText);

                        _beginStore = true;
                        PurchaseHelper.OpenStore();
                    }
                    else
                    {
                        PurchaseHelper.Purchase(PurchaseType.unblocklevels);
                    }
                    break;
                case "BackButton":
                    this.gameObject.SetActive(false);
                    break;
            }
        }
    }
}
