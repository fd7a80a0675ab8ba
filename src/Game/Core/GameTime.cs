/*
 * Static game clock. UpdateTime, called once per frame, adds Unity's deltaTime to a fixed-point
 * millisecond counter, eases timeScale toward the requested scale and calls each IUpdate
 * subscriber with the current time. Roughly every 600 ms it flips a tick flag for ITick
 * subscribers and plays a bomb tick sound. While paused, none of this advances.
 */
#region

using System;
using System.Collections.Generic;
using Assets.Game.Enums;
using Assets.GameIntegration.Access;
using UnityEngine;

#endregion

namespace Assets.Game.Core
{
    public class GameTime
    {
        private static List<IUpdate> _updates = new List<IUpdate>();
        private static List<ITick> _tics = new List<ITick>();
        public static float _currentScale = 1;

        #region Global time

        //global time in millisecond
        private static long _time;
        /// <summary>
        /// _time holds milliseconds × this factor so that fractional milliseconds are kept between
        /// frames.
        /// </summary>
        private const int _timePrecission = 100000;
        private static long _prevTime = 0;

        #endregion


        public static float DeltaTime;
        public static long Time;

        private static bool _isTick = false;
        public static bool IsPause;

        public static void SetPause(bool isPause)
        {
            // Pausing sets timeScale straight to 0, and resuming sets it to 1, bypassing
            // _currentScale. UpdateTime then eases timeScale back toward _currentScale.
            IsPause = isPause;
            if (IsPause)
            {
                UnityEngine.Time.timeScale = 0;
            }
            else
            {
                UnityEngine.Time.timeScale = 1;
            }
        }

        public static void UpdateTime()
        {
            if (IsPause)
                return;

            var delta = UnityEngine.Time.deltaTime;
            // Example: a 0.016 s frame adds 1,600,000 units, which GetTime reports as 16 ms.
            _time += Convert.ToInt64(delta * _timePrecission * 1000);
            if (_currentScale != UnityEngine.Time.timeScale)
            {
                // timeScale moves toward the target by 2 per second of deltaTime. Example: going
                // from 1 to 0.2 takes about 0.4 s of frames.
                UnityEngine.Time.timeScale =
                    Mathf.MoveTowards(UnityEngine.Time.timeScale, _currentScale, delta * 2);
            }

            DeltaTime = delta;
            Time = GetTime();
            for (int i = 0; i < _updates.Count; i++)
            {
                _updates[i].OnUpdate(Time);
            }

            // Ticks fire only while subscribers exist. _prevTime advances only when a tick fires,
            // so the first tick after subscribing can come immediately.
            if (_tics.Count > 0 && Time - _prevTime > 600)
            {
                _isTick = !_isTick;
                for (int i = 0; i < _tics.Count; i++)
                {
                    _tics[i].OnTick(_isTick);
                }

                _prevTime = Time;
                AudioAccess.PlaySound(SoundType.BombTick);
            }
        }

        public static void TickSubscribe(ITick item)
        {
            // A duplicate subscription is ignored here.
            if (!_tics.Contains(item))
                _tics.Add(item);
        }

        public static void TickUnSubscribe(ITick item)
        {
            _tics.Remove(item);
        }

        public static void Subscribe(IUpdate item)
        {
            // Unlike TickSubscribe, nothing checks for duplicates, so an item added twice is
            // updated twice per frame.
            _updates.Add(item);
        }

        public static void SetScale(float scale, bool isForce = false)
        {
            _currentScale = scale;
            // Without isForce, the new scale is reached gradually by UpdateTime.
            if (isForce)
            {
                UnityEngine.Time.timeScale = _currentScale;
            }
        }

        public static float GetDelta()
        {
            return UnityEngine.Time.deltaTime;
        }

        public static long GetTime()
        {
            return _time / _timePrecission;
        }
    }
}
