/*
 * Shows a star filled by a value from 0 to 1, with the DisabledStar child filling the remainder.
 * Child components are looked up on the first call and then cached.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Controls
{
    public class GameStarControl : MonoBehaviour
    {
        
        private Image _imgValue;
        private Image _disableImgValue;
        private GameObject _particleSystem;
        public void SetValue(float value)
        {
            if (_imgValue == null)
                _imgValue = this.gameObject.GetComponent<Image>();
            if (_disableImgValue == null)
                _disableImgValue = this.gameObject.transform.Find("DisabledStar").GetComponent<Image>();
            if (_particleSystem == null)
                _particleSystem = this.gameObject.transform.Find("Particle").gameObject;
            // The value is clamped first, so 1.4 fills the star fully and activates the Particle
            // child. A value of 0.4 fills 0.4 and leaves 0.6 for the disabled image.
            value = Math.Max(0, value);
            value = Math.Min(1f, value);
            _imgValue.fillAmount = value;
            _disableImgValue.fillAmount = 1f - value;

            _particleSystem.SetActive(value == 1f);
        }
        
    }
}
