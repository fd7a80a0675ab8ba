/*
 * Brightens and darkens the Image's Start color by the same amount on all three channels,
 * following a sine wave of amplitude 0.18. The angle advances 100 degrees per second, so one cycle
 * takes 3.6 s. The three-argument Color constructor sets alpha to 1, so the original alpha is not
 * kept.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Game.UI.Animations
{
    public class LoseStandColorAnimation : MonoBehaviour
    {
        #region [Private-fields]

        private float angle;
        private Vector3 _beginPos;
        private Image _img;
        private Color _beginColor;

        #endregion

        #region [Private-fields]

        private float maxUpAndDown = 0.18f;
        private float speed = 100;
        private float toRadians = (float)System.Math.PI / 180;

        #endregion
        
        #region [Unity-methods]

        void Start()
        {
            _img = gameObject.GetComponent<Image>();
            _beginColor = _img.color;
        }


        void Update()
        {
            angle += speed * Time.deltaTime;
            if (angle > 360f)
            {
                angle -= 360;
            }

            float diff = maxUpAndDown * Mathf.Sin(angle * toRadians);

            _img.color = new Color(_beginColor.r + diff, _beginColor.g + diff, _beginColor.b + diff);
        }
        #endregion
    }
}
