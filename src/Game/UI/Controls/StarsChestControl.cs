/*
 * Drives the star chest button. CheckUnlock reloads the chest state. While the chest is locked,
 * Update refreshes a countdown whenever _check allows, and calls CheckUnlock again when the time
 * runs out. Once unlocked, it shows the stars collected against those needed. When new stars were
 * earned, it animates the count through ChangeValueControl and saves the new count. At the target
 * the text is cleared, the opening animation and sound play when the count finishes, the "Gift"
 * animation repeats, and a click opens the chest frame; below the target a click shows how many
 * stars are still needed.
 */
using Assets.Game.Core;
using Assets.Game.Core.Pooling;
using Assets.Game.Enums;
using Assets.Game.Quests;
using Assets.Game.Tools;
using Assets.Game.UI.Animations;
using Assets.Game.UI.Controls.Pokemons;
using Assets.Game.UI.Controls.Pokemons.Events;
using Assets.Game.UI.Frames;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.Access.Enums;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Controls
{
    [RequireComponent(typeof(ChangeValueControl))]
    public class StarsChestControl : MonoBehaviour,
        IOnGotStar
    {
        /// <summary>
        /// Set in Awake, so the most recently awakened control replaces any earlier one.
        /// </summary>
        public static StarsChestControl Instance;

        private DateTime _lockedTime;
        private bool _isLocked;
        /// <summary>
        /// Both counts are relative to the chest's BeginStarsCount, not the player's total stars.
        /// </summary>
        private int _needStarsCount, _currentStarsCount;

        private CheckWait _check = new CheckWait(1000);
        private CheckWait _checkAnimation = new CheckWait(3000);

        [Mapping]
        public Image Img;
        [Mapping]
        public TextMeshProUGUI TimeText;
        [Mapping]
        public TextMeshProUGUI StarsText;

        [HideInInspector]
        public int AppendStarsCount;

        [Mapping("Img")]
        public Animator Anim;

        [Mapping(".")]
        public ChangeValueControl ValueChangedControl;
        [Mapping(".")]
        public Button Btn;
        [Mapping(".")]
        public ImageAnimation OpenAnimation;

        public Vector3 GetWorldPosition()
        {
            return StarsText.transform.position;
        }

        void Awake()
        {
            Instance = this;
            ValueChangedControl.enabled = false;
            ValueChangedControl.OnIntValueChanged += OnStarValueChanged;
            ValueChangedControl.OnEndChanged += OnEndChanged;

            // Clearing first leaves this handler as the only click listener, including ones
            // assigned in the inspector.
            Btn.onClick.RemoveAllListeners();
            Btn.onClick.AddListener(OnBtnClick);
        }

        void OnEnable()
        {
            Anim.gameObject.transform.localRotation = Quaternion.identity;
        }

        void Update()
        {
            if (_isLocked)
            {
                // The countdown text is refreshed only when _check allows it, not every frame.
                if (!_check.Check())
                {
                    return;
                }

                // At zero remaining time the chest is reloaded; if its new LockedTime has passed,
                // the control switches to star counting.
                if (!RefreshTime())
                {
                    CheckUnlock();
                }
            }
            else
            {
                if (_currentStarsCount >= _needStarsCount)
                {
                    // The "Gift" animation replays each time _checkAnimation allows, for as long
                    // as the target stays reached.
                    if (_checkAnimation.Check())
                    {
                        Anim.Play("Gift");
                    }
                }
            }
        }

        private bool RefreshTime()
        {
            var sec = QuestPrefs.GetTotalSeconds(_lockedTime, DateTime.Now);
            if (sec <= 0)
            {
                TimeText.text = QuestPrefs.GetTime(0);
                return false;
            }

            TimeText.text = QuestPrefs.GetTime(sec);
            return true;
        }

        void OnStarValueChanged(int value)
        {
            _currentStarsCount = value;
            if (_currentStarsCount >= _needStarsCount)
            {
                // At the target the star text is emptied and the chest animations show readiness
                // instead.
                StarsText.text = string.Empty;
            }
            else
            {
                StarsText.text = string.Format("<sprite=12><color=#DB8D00>{0}</color> / {1}", _currentStarsCount, _needStarsCount);
            }
        }

        void OnEndChanged()
        {
            if (_currentStarsCount >= _needStarsCount)
            {
                _checkAnimation.Process();
                OpenAnimation.Play();
                AudioAccess.PlaySound(SoundType.OpenChest);
            }
        }

        public void CheckUnlock()
        {
            ValueChangedControl.enabled = false;
            TimeText.enabled = false;
            StarsText.enabled = false;

            PokemonTool.CheckStarsChest();
            var contract = PokemonTool.StarsChest.GetValue();
            // Locked while LockedTime has not passed: only the timer text and the disabled sprite
            // are shown.
            if (contract.LockedTime >= DateTime.Now)
            {
                TimeText.enabled = true;
                _lockedTime = contract.LockedTime;
                _isLocked = true;

                Img.sprite = SpriteAccess.GetSprite(SpriteType.MagicChest_disabled);

                RefreshTime();
                return;
            }

            StarsText.enabled = true;
            _needStarsCount = contract.NeedStarsCount;
            // Example: BeginStarsCount 20, stored CurrentStarsCount 25 and NeedStarsCount 10 give
            // 5 stars counted so far.
            _currentStarsCount = contract.CurrentStarsCount - contract.BeginStarsCount;

            var allStars = GamePrefs.GetCurrentStarsCount();
            // With a player total of 33 this is min(10, 13) = 10; the Min keeps extra stars from
            // going past the target.
            var currentStars = Mathf.Min(_needStarsCount, allStars - contract.BeginStarsCount);

            // New stars arrived since the last save: animate from the stored count to the new one
            // and persist it so the next check starts from it.
            if (_currentStarsCount != currentStars)
            {
                OpenAnimation.Reset();
                // In the example the count animates from 5 to 10 and CurrentStarsCount is saved as
                // 30.
                ValueChangedControl.MoveToValue(_currentStarsCount, currentStars, 0.5f, 1000);
                contract.CurrentStarsCount = contract.BeginStarsCount + currentStars;
                PokemonTool.StarsChest.Submit();
            }
            else if (_currentStarsCount == _needStarsCount)
            {
                // The count was already at the target with nothing new, so the opening animation
                // jumps to its last frame and the click handler runs straight away.
                OpenAnimation.SetLast();
                OnBtnClick();
            }
            else
            {
                OpenAnimation.Reset();
            }

            _isLocked = false;
            // Draws the text from the stored count; an animation started above then moves it
            // through OnStarValueChanged.
            OnStarValueChanged(_currentStarsCount);
        }

        void OnBtnClick()
        {
            // Clicks do nothing while the chest is locked.
            if (_isLocked == false)
            {
                if (_currentStarsCount < _needStarsCount)
                {
                    FrameCanvasSystem.Instanse.ShowCollectStarForOpen(GlobalTool.GetStarsText(_currentStarsCount, _needStarsCount));
                }
                else
                {
                    FrameCanvasSystem.Instanse.OpenChestFrame.OpenNextStarsChest();
                }
            }
        }

        public void OnGotStar()
        {
        }
    }
}
