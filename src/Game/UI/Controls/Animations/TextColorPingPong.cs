/*
 * Swings a text's color back and forth between ColorFrom and ColorTo during a time window set by
 * Play, then restores ColorFrom and disables itself. Enabling the component in Play triggers
 * OnEnable, which restarts the swing from ColorFrom. The window uses wall-clock ticks, while the
 * swing itself advances by frame time.
 */
using System;
using TMPro;
using UnityEngine;

namespace Assets.Game.UI.Controls.Animations
{
    public class TextColorPingPong : MonoBehaviour
    {
        public Color ColorFrom = Color.white;
        public Color ColorTo = Color.red;
        public float Speed = 1f;
        private TextMeshProUGUI _textRenderer;
        private bool _isPing;
        private float _currentValue;

        private long _beginPlayTime;

        private long _endPlayTime;

        void OnEnable()
        {
            if (_textRenderer == null)
                _textRenderer = gameObject.GetComponent<TextMeshProUGUI>();
            _isPing = true;
            _currentValue = 0f;
        }

        void Update()
        {
            long currentTicks = DateTime.Now.Ticks;

            // Before the delay has passed, the color is left as it is.
            if (currentTicks < _beginPlayTime)
                return;

            // Both times start at zero, so a component enabled without calling Play ends on its
            // first Update.
            if (_endPlayTime < currentTicks)
            {
                EndPlay();
                return;
            }

            var fullValue = _isPing ? 1f : 0f;

            _currentValue = Mathf.MoveTowards(_currentValue, fullValue, Time.deltaTime * Speed);

            // The direction flips at each end. With Speed 1, each leg from one color to the other
            // takes one second.
            if (_currentValue == fullValue)
                _isPing = !_isPing;

            _textRenderer.color = Color.Lerp(ColorFrom, ColorTo, _currentValue);
        }

        public void Play(int time = 500, int delay = 0)
        {
            // A call made while the component is already playing is ignored, so the first window
            // is not extended.
            if (enabled)
                return;

            // Example: Play(500, 200) starts 200 ms from now and ends 700 ms from now.
            _beginPlayTime = DateTime.Now.Ticks + delay * TimeSpan.TicksPerMillisecond;
            _endPlayTime = DateTime.Now.Ticks + time * TimeSpan.TicksPerMillisecond + delay * TimeSpan.TicksPerMillisecond;
            enabled = true;
        }

        public void EndPlay()
        {
            _textRenderer.color = ColorFrom;
            enabled = false;
        }
    }
}
