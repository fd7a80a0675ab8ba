/*
 * Shakes the transform it sits on around the local position saved when Shake is called, for
 * cduration seconds, then puts it back. Start registers the instance on the object named Main
 * Camera or Menu_Combo as a static shaker, and BallContainer pauses camera follow while the main
 * one shakes.
 */
using System;
using Assets.Game.UI.Controls;
using UnityEngine;

namespace Assets.Game.Enviroments
{
    public class CameraShake : MonoBehaviour
    {
        public static CameraShake CameraShaker;
        public static CameraShake ComboShaker;
        public bool IsShake;
        public bool IsResetLocalPosition;
        
        public float cduration = 0.5f;
        public float cmagnitude = 5f;

        private float elapsed;
        private Vector3 originalCamPos;
        private Transform _tr;
        private float _currentMagnitude;

        void Start()
        {
            if (gameObject.name == "Main Camera")
            {
                CameraShaker = this;
            }
            else if (gameObject.name == "Menu_Combo")
            {
                ComboShaker = this;
            }
            _tr = gameObject.transform;
        }

        public void Stop()
        {
            if (!IsShake) return;
            IsShake = false;
            // Restores the saved position first; IsResetLocalPosition then overrides it with zero.
            _tr.localPosition = originalCamPos;
            if (IsResetLocalPosition)
            {
                _tr.localPosition = Vector3.zero;
            }
        }

        public void Shake(int comboCount)
        {
            elapsed = 0;
            originalCamPos = _tr.localPosition;
            // Magnitude grows with combo size, ×1 below 3, ×1.5 for 3 or 4, ×2 from 5, and scales
            // with the screen height against DockingControl.PrevHeight.
            if (comboCount < 3)
            {
                _currentMagnitude = cmagnitude * ((Screen.height) / DockingControl.PrevHeight);
            }
            else if (comboCount < 5)
            {
                _currentMagnitude = cmagnitude * 1.5f * ((Screen.height) / DockingControl.PrevHeight);
            }
            else
            {
                _currentMagnitude = cmagnitude * 2 * ((Screen.height) / DockingControl.PrevHeight);
            }
            IsShake = true;
        }

        void Update()
        {
            if (IsShake)
            {
                elapsed += Time.deltaTime;
                var pass = elapsed / cduration;
                // Stays 1 for the first three quarters, then falls linearly to 0: at pass 0.875 it
                // is 0.5.
                float quadOut = 1.0f - Mathf.Clamp(4 * pass - 3, 0, 1);
                float x = (float)(Math.Cos(elapsed * 20) * 0.5 + Math.Cos(elapsed * 60) * 0.3 + Math.Cos(elapsed * 90) * 0.1);
                float y = (float)(Math.Sin(elapsed * 18) * 0.5 + Math.Cos(elapsed * 65) * 0.3 + Math.Sin(elapsed * 92) * 0.1);

                // The amplitude also ramps up linearly with elapsed time, so the shake starts at
                // zero.
                x *= _currentMagnitude * elapsed / cduration;
                y *= _currentMagnitude * elapsed / cduration;
                x *= quadOut;
                y *= quadOut;

                _tr.localPosition = new Vector3(originalCamPos.x + x, originalCamPos.y + y, originalCamPos.z);
                if (elapsed >= cduration)
                {
                    Stop();
                }
            }
        }
    }
}
