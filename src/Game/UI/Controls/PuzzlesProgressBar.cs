/*
 * Shows a creature's puzzle count against the count needed for its next upgrade, as a filled bar
 * and a "current / max" text. SetPokemon reads both values and redraws at once. MoveToValue hands
 * the animation to the required ChangeValueControl, whose float, int and end callbacks (hooked in
 * Awake) redraw the bar, text and colours as the value moves. _isPointStarted links the start
 * sound in MoveToValue to an end sound, played when the animation ends or when the object is
 * disabled before that.
 */
using Assets.Game.Core;
using Assets.Game.UI.Animations;
using Assets.Game.UI.Controls.Enums;
using Assets.GameIntegration.Access;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.DataContracts;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Controls
{
    [RequireComponent(typeof(ChangeValueControl))]
    public class PuzzlesProgressBar : MonoBehaviour
    {
        [Mapping(".")]
        public RectTransform Tr;

        [Mapping("ValueImage")]
        public RectTransform ValueTr;
        [Mapping(".")]
        public Image BackImg;
        [Mapping]
        public Image ValueImage;
        [Mapping]
        public TMPro.TextMeshProUGUI CountText;
        [Mapping(".")]
        public ChangeValueControl ValueChangedControl;

        private float _currentValue, _maxValue;

        private bool _isManualChangeValue, _isPointStarted;

        void Awake()
        {
            // Kept disabled until a value is set; SetPokemon disables it again before its direct
            // redraw.
            ValueChangedControl.enabled = false;
            ValueChangedControl.OnFloatValueChanged += OnFloatValueChanged;
            ValueChangedControl.OnIntValueChanged += OnIntValueChanged;
            ValueChangedControl.OnEndChanged += OnEndChanged;
        }

        void OnDisable()
        {
            // Set only by MoveToValue and cleared by OnEndChanged, so the end sound plays here
            // only when disabling cuts an animation short.
            if (_isPointStarted)
            {
                AudioAccess.PlayQuestPointsEnd();
                _isPointStarted = false;
            }
        }

        public void MoveToValue(int value, float time = 0.85f)
        {
            // Starts from the value currently shown, which the callbacks keep updating, so a
            // second call mid-animation continues from where the bar is.
            ValueChangedControl.MoveToValue(_currentValue, value, time, 0);
            AudioAccess.PlayQuestPointsStart(0.15f);
            _isPointStarted = true;
        }

        /// <returns>Is Max</returns>
        public bool SetPokemon(PokemonType type)
        {
            ValueChangedControl.enabled = false;

            var upgradeContract = Tools.PokemonTool.GetCurrentUpgradeContract(type);
            _currentValue = Tools.PokemonTool.Puzzles.GetValue(type);

            if (upgradeContract == null)
            {
                // -1 marks "no next upgrade". Any non-negative value then compares as max, and the
                // bar is drawn full.
                _maxValue = -1;
            }
            else
            {
                _maxValue = upgradeContract.PuzzleCount;
            }

            RefreshValue();

            // For example 10 of 10 returns true, and so does any count once no upgrade remains.
            return _currentValue >= _maxValue;
        }

        private void RefreshValue()
        {
            // The flag marks a direct redraw, so a partly filled bar gets the blue colours; during
            // animation callbacks it is false and the bar is green.
            _isManualChangeValue = true;
            OnFloatValueChanged(_currentValue);
            OnIntValueChanged((int)_currentValue);
            _isManualChangeValue = false;
        }

        void OnEndChanged()
        {
            RefreshValue();
            AudioAccess.PlayQuestPointsEnd();
            _isPointStarted = false;
        }

        void OnFloatValueChanged(float currentValue)
        {
            _currentValue = currentValue;
            // The empty fraction. For example, 3 of 10 gives 0.7, and the value image is
            // shrunk from the right by 70% of the bar width.
            var emptyFraction = _maxValue < 0 ? 0 : 1 - Mathf.Min(1, _currentValue / _maxValue);

            // A negative right offset pulls the value image's right edge inwards; a fraction of 0
            // leaves it at full width.
            ValueTr.offsetMax = new Vector2(emptyFraction * Tr.rect.width * -1, 0);

            // Green while animating or when full, blue for a partly filled bar that was set
            // directly.
            if (emptyFraction == 0 || _isManualChangeValue == false)
            {
                ValueImage.color = Tools.GlobalTool.ConvertToColor(0, 158, 12);
                BackImg.color = Tools.GlobalTool.ConvertToColor(0, 99, 29);
            }
            else
            {
                ValueImage.color = Tools.GlobalTool.ConvertToColor(54, 144, 205);
                BackImg.color = Tools.GlobalTool.ConvertToColor(0, 61, 116);
            }
        }

        void OnIntValueChanged(int currentValue)
        {
            _currentValue = currentValue;
            // With no next upgrade the count is shown over itself, for example "12 / 12".
            CountText.text = string.Format("{0} / {1}", Convert.ToInt32(_currentValue), Convert.ToInt32(_maxValue < 0 ? _currentValue : _maxValue));
        }
    }
}
