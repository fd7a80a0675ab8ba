/*
 * Steps a float from a start value up to a target in equal increments, raising change events as it
 * goes. MoveToValue enables the component and computes the step. Update runs only when the 50
 * CheckWait passes and the optional start delay has elapsed. Each step raises OnFloatValueChanged,
 * and OnIntValueChanged when the truncated integer changes. At the target it raises OnEndChanged
 * and disables the component.
 */
using System;
using UnityEngine;

namespace Assets.Game.UI.Animations
{
	[DisallowMultipleComponent]
	public class ChangeValueControl : MonoBehaviour
	{
	    private float _currentValue;
	    private float _moveToValue;
        private float _appendValue;
	    private DateTime _beginTime;
	    private int _delayMs;

        private CheckWait _wait = new CheckWait(50);
	    private int _currentIntValue;

        public delegate void OnFloatValueChangedHandle (float currentValue);
        public delegate void OnIntValueChangedHandle(int currentValue);

        public event OnFloatValueChangedHandle OnFloatValueChanged;
        public event OnIntValueChangedHandle OnIntValueChanged;
        public event Action OnEndChanged;

        #region [Unity-methods]

        private void Update()
        {
	        if (!_wait.Check())
	        {
		        return;
	        }

	        if ((DateTime.Now - _beginTime).TotalMilliseconds < _delayMs)
            {
		        return;
	        }

	        _currentValue += _appendValue;

            bool end = false;
            
            // The last step is clamped so the final reported value equals the target exactly.
            if (_currentValue >= _moveToValue)
            {
                end = true;
                _currentValue = _moveToValue;
            }

            if (OnFloatValueChanged != null)
            {
                OnFloatValueChanged(_currentValue);
            }

	        // The int event fires only when the truncated value changes. From 0 with a step of
	        // 0.4, the values 0.4 and 0.8 raise nothing and 1.2 raises 1.
	        if (OnIntValueChanged != null && _currentIntValue != (int)_currentValue)
	        {
		        _currentIntValue = (int) _currentValue;
				OnIntValueChanged(_currentIntValue);
	        }

            if (end)
            {
                if (OnEndChanged != null)
                {
                    OnEndChanged();
                }

                enabled = false;
            }
        }

        #endregion

        public void MoveToValue(float currentValue, float moveToValue, float time, int delayMs = 0)
        {
            enabled = true;

            _currentValue = currentValue;
            // Seeding the integer here keeps the starting integer from being reported as a change.
            _currentIntValue = (int)_currentValue;
			_moveToValue = moveToValue;
            // The move takes 20 × time steps. From 0 to 100 with time 2, that is 40 steps of 2.5.
            _appendValue = (_moveToValue - _currentValue) / (20 * time);

            _delayMs = delayMs;

		    _beginTime = DateTime.Now;
        }

	}
}
