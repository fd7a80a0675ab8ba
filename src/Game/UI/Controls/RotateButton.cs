/*
 * Spins its object around the local Z axis at Speed degrees per second. It can start from a random
 * multiple of 45 degrees and, when IsChangeDirection is set, it reverses direction every five
 * seconds of wall-clock time.
 */
using System;
using UnityEngine;

namespace Assets.Game.UI.Controls
{
    public class RotateButton : MonoBehaviour
    {
        private Transform _tr;

        public float Speed;
        public bool IsChangeDirection, SetRandomRotation;

        private float _speedDirection;
        private DateTime _directionChangedTime;

        void Start()
        {
            _tr = gameObject.transform;

            if (SetRandomRotation)
            {
                // The integer Range excludes its upper bound, so this picks 0, 45, 90, 135 or 180
                // degrees.
                _tr.localRotation = Quaternion.Euler(0, 0, 45 * UnityEngine.Random.Range(0, 5));
            }

            // Set to -1 so that ChangeDirection flips it to 1: rotation starts in the positive
            // direction and the five-second timer starts now.
            _speedDirection = -1;
            ChangeDirection();
        }

        private void ChangeDirection()
        {
            if (_speedDirection < 0)
            {
                _speedDirection = 1;
            }
            else
            {
                _speedDirection = -1;
            }

            _directionChangedTime = DateTime.Now;
        }

        void Update()
        {
            if (IsChangeDirection)
            {
                // Uses DateTime.Now, so the reversal interval is real time and does not follow
                // Time.timeScale.
                if ((DateTime.Now - _directionChangedTime).TotalSeconds > 5)
                {
                    ChangeDirection();
                }
            }

            _tr.Rotate(0, 0, Speed * Time.deltaTime * _speedDirection);
        }
    }
}
