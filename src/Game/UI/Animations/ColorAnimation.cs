/*
 * Pulses the alpha of the Image on the same GameObject along a sine wave while keeping the RGB
 * captured at Start. The angle grows by Speed degrees per second and wraps at 360. The sine is
 * mapped from −1..1 to 0..1 and then into MinUpAndDown..MaxAlpha, so with the defaults alpha
 * swings between 0.9 and 1.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Animations
{
    public class ColorAnimation : MonoBehaviour
    {
        #region [Private-fields]

        private float angle;
        private Image _img;
        private Color _beginColor;
        private float toRadians = (float)System.Math.PI / 180;

        #endregion

        #region [Public-fields]

        public float Speed = 100;

        public float MinUpAndDown = 0.9f;
        public float MaxAlpha = 1;

        #endregion

        #region [Unity-methods]

        void Start()
        {
            _img = gameObject.GetComponent<Image>();
            _beginColor = _img.color;
        }

        void Update()
        {
            angle += Speed * Time.deltaTime;
            if (angle > 360f)
            {
                angle -= 360;
            }

            float alpha = (1 + Mathf.Sin(angle * toRadians)) / 2;
            alpha = MinUpAndDown + alpha * (MaxAlpha - MinUpAndDown);

            _img.color = new Color(_beginColor.r, _beginColor.g, _beginColor.b, alpha);
        }
        #endregion
    }
}
