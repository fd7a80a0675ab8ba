/*
 * Stops the CameraShake on this object once 2600 ms pass without a SetCombo call, and optionally
 * snaps the local position back to zero. Start publishes the instance statically and must run
 * before SetCombo or Stop, which both use _shaker.
 */
using System;
using UnityEngine;

namespace Assets.Game.Enviroments
{
    public class Modifier : MonoBehaviour
    {
        public static Modifier Instanse;

        private DateTime _lastModifierChanged;

        public bool ResetPositionOnStop = false;

        private CameraShake _shaker;

        void Start()
        {
            Modifier.Instanse = this;
            if (_shaker == null)
                _shaker = gameObject.GetComponent<CameraShake>();

            _lastModifierChanged = DateTime.Now;
        }

        void Update()
        {
            // Once timed out, Stop is called again on every frame until the next SetCombo.
            if ((DateTime.Now - _lastModifierChanged).TotalMilliseconds > 2600)
                Stop();
        }

        public void Stop()
        {
            _shaker.Stop();
            if (ResetPositionOnStop)
                gameObject.transform.localPosition = Vector3.zero;
        }

        public void SetCombo(int comboIndex)
        {
            _shaker.Shake(comboIndex);
            _lastModifierChanged = DateTime.Now;
        }
    }
}
