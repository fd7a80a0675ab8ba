/*
 * Shown when the player has no hearts: it counts down to whichever comes first, the next heart
 * restore or the next gift, and closes as soon as hearts are above zero. At zero seconds it either
 * opens the gift chest or restores all hearts. Its buttons request a rewarded ad for one heart,
 * buy a heart restore through the store, or quit the application.
 */
using System;
using Assets.Game.Core;
using Assets.Game.Enums;
using Assets.Game.Machines;
using Assets.Game.Quests;
using Assets.Game.Tools;
using Assets.Game.UI.Controls;
using Assets.Game.UI.Frames.Base;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Frames
{
    public class HeartsLossFrame : FrameBase
    {
        public TextMeshProUGUI TimeText;
        public TextMeshProUGUI ConnectionText;
        public GameObject ConnFrame;

        private bool _beginStore;
        /// <summary>
        /// Target time of the countdown; it is set in OnFrameRefresh, so the frame must be
        /// refreshed before it shows.
        /// </summary>
        private DateTime _minDate;
        private bool _isGiftTime;
        private ConnectionMachine _connectionMachine;

        protected override void OnFrameRefresh()
        {
            _minDate = GamePrefs.GetTimeToHealthUp();
            _isGiftTime = false;

            // The gift time is used only when it comes earlier and the next gift day is not 3.
            if (_minDate > QuestPrefs.GetTimeToGetGift() && QuestPrefs.GetNextGiftDay() != 3)
            {
                _minDate = QuestPrefs.GetTimeToGetGift();
                _isGiftTime = true;
            }
        }

        private void Update()
        {
            // While waiting for the store, the connection machine is updated each frame, and the
            // restore purchase is made once PurchaseHelper reports a connection.
            if (_beginStore)
            {
                _connectionMachine.OnUpdate(DateTime.Now);
                if (PurchaseHelper.IsConnected)
                {
                    ConnFrame.SetActive(false);
                    _beginStore = false;
                    PurchaseHelper.Purchase(PurchaseType.restorehearts);
                }
            }

            // Any heart, whether from an ad, a purchase or elsewhere, closes the frame on the next
            // Update.
            if (GamePrefs.GetCurrentHearts() > 0)
            {
                CloseLossFrame();
                return;
            }

            // Clamped to the int range first, because Convert.ToInt32 throws OverflowException for
            // a double outside it, e.g. for a _minDate far in the future.
            int seconds =
                Convert.ToInt32(
                    Math.Min(
                        int.MaxValue,
                        Math.Max(int.MinValue, (_minDate - DateTime.Now).TotalSeconds)));

            if (seconds <= 0)
            {
                if (_isGiftTime)
                {
                    CloseLossFrame();
                    FrameCanvasSystem.Instanse.OpenChestFrame.OpenGift();
                }
                else
                {
                    GamePrefs.RestoreAllHearts();
                    CloseLossFrame();
                }
            }
            else
            {
                TimeText.text = QuestPrefs.GetTime(seconds);
            }
        }

        private void CloseLossFrame()
        {
            if (HeartBar.LastInstance != null)
            {
                HeartBar.LastInstance.OnEnable();
            }

            FrameCanvasSystem.Instanse.ShowSplash();
        }

        public override void OnButtonClick(Button button)
        {
            // Does not call the base handler, so these clicks play no tick sound and BackButton is
            // not handled here.
            switch (button.name)
            {
                case "FreeHeartButton":
                    AdHelper.LoadRewardedVideo(new Price(CurrencyType.Hearts, 1));
                    break;

                case "RestoreHealthButton":
                    // A second press while waiting for the connection is ignored.
                    if (_beginStore)
                    {
                        return;
                    }

                    if (!PurchaseHelper.IsConnected)
                    {
                        ConnFrame.SetActive(true);
                        if (_connectionMachine == null)
                        {
                            // Created once on first need and then reused.
                            _connectionMachine = new ConnectionMachine(ConnectionText);
                        }
                        _beginStore = true;
                        PurchaseHelper.OpenStore();
                    }
                    else
                    {
                        PurchaseHelper.Purchase(PurchaseType.restorehearts);
                    }
                    break;

                case "ExitButton":
                    Application.Quit();
                    break;
            }
        }
    }
}
