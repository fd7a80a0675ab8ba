/*
 * Throttles a machine's OnUpdate to at most one run per delayMs. Exceptions are logged and
 * swallowed, and the timestamp still advances, so a failing update is not retried before the next
 * interval.
 */
using System;
using UnityEngine;

namespace Assets.Game.Machines.Base
{
    public abstract class MachineBase : IMachine
    {
        public MachineBase(int delayMs)
        {
            _delayMs = delayMs;
        }

        private DateTime _prevUpdate;
        private int _delayMs;

        #region IMachine Members

        public void OnUpdate(DateTime now)
        {
            // _prevUpdate starts at DateTime.MinValue, so the first call always runs.
            if ((now - _prevUpdate).TotalMilliseconds < _delayMs)
                return;

            try
            {
                OnUpdate();
            }
            catch (System.Exception ex)
            {
                Debug.Log(ex.Message);
            }

            _prevUpdate = now;
        }

        #endregion

        protected abstract void OnUpdate();
    }
}
