/*
 * Drives the gift button from QuestPrefs. While the gift is not ready it shows a countdown, and
 * once it is ready it plays an idle animation. A click opens either the gifts frame or the chest
 * that grants the gift. RefreshButton reads the gift state and resets the button's look; Update,
 * throttled by a CheckWait, polls the state and calls RefreshButton when it changes.
 */
using System;
using Assets.Game.Core;
using Assets.Game.Enums;
using Assets.Game.UI.Frames;
using Assets.GameIntegration.Access;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace Assets.Game.Quests.Controls
{
    public class GiftButton : MonoBehaviour
    {
        public static GiftButton LastButton;

        public Image ImageButton;
        public TMPro.TextMeshProUGUI TimeText;

        public Sprite[] GiftsImage;

        public Animator PlayAnimation;

        [Mapping(".")] public Button Btn;

        private bool _isTimerEnabled;
        private CheckWait _check;

        private DateTime _lastGiftTime;

        private void Update()
        {
            if (_check == null)
            {
                return;
            }
            if (!_check.Check())
            {
                return;
            }
            if (_isTimerEnabled)
            {
                // Seconds remaining, clamped to the range -10 to QuestPrefs.DaySeconds before the
                // int conversion.
                var count = Convert.ToInt32(Math.Max(-10, Math.Min(QuestPrefs.DaySeconds, (QuestPrefs.GetTimeToGetGift() - DateTime.Now).TotalSeconds)));
                if (count <= 0)
                {
                    // When the next gift day is 3, the gift is taken automatically instead of
                    // waiting for a click.
                    if (QuestPrefs.GetNextGiftDay() == 3)
                    {
                        QuestPrefs.OnGiftGet();
                    }
                    RefreshButton();
                }
                else
                {
                    TimeText.text = QuestPrefs.GetTime(count);
                }
            }
            else
            {
                if (QuestPrefs.GetNextGiftDay() == 3)
                {
                    QuestPrefs.OnGiftGet();
                    RefreshButton();
                    return;
                }
                // Runs again each time the check passes while a gift is ready and not taken
                // automatically.
                PlayAnimation.Play("Gift");
            }
        }

        private void Awake()
        {
            Btn.onClick.AddListener(OnButtonClick);
        }

        private void OnEnable()
        {
            gameObject.transform.localRotation = Quaternion.identity;
            LastButton = this;
            RefreshButton();
        }

        public void RefreshButton()
        {
            PlayAnimation.Play("Default");
            gameObject.transform.localScale = Vector3.one;
            gameObject.transform.localRotation = Quaternion.identity;
            _lastGiftTime = QuestPrefs.GetLastGiftTime();
            // GiftsImage is indexed by the next gift day, so it needs an entry for every value
            // that method can return.
            ImageButton.sprite = GiftsImage[QuestPrefs.GetNextGiftDay()];

            _isTimerEnabled = QuestPrefs.IsGiftNotReady();
            // The countdown uses the shorter wait between polls; the ready state polls less often.
            _check = _isTimerEnabled
                ? new CheckWait(500)
                : new CheckWait(3000);
            _check.Process(DateTime.Now.AddSeconds(-2));
            if (!_isTimerEnabled)
            {
                TimeText.text = string.Empty;
            }
        }

        private void OnButtonClick()
        {
            AudioAccess.PlaySound(SoundType.MechTick);

            if (QuestPrefs.IsGiftNotReady())
            {
                FrameCanvasSystem.Instanse.GiftsFrame.SetActive(true);
            }
            else
            {
                FrameCanvasSystem.Instanse.OpenChestFrame.OpenGift();
            }
        }
    }
}
