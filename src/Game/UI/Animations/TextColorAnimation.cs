using TMPro;
using UnityEngine;

namespace Assets.Game.UI.Animations
{
    public class TextColorAnimation : MonoBehaviour
    {
        private float angle;
        public float Speed = 100f;
        public float MinUpAndDown = 0.9f;

        private TextMeshProUGUI _text;
        private Color _beginColor;

        void Start()
        {
            _text = gameObject.GetComponent<TextMeshProUGUI>();
            _beginColor = _text.color;
        }

        private float toRadians = Mathf.Deg2Rad;
        void Update()
        {
            angle += Speed * Time.deltaTime;

            if (angle > 360f)
            {
                angle -= 360f;
            }
            // Maps the sine from -1..1 into 0..1, then the next line squeezes it into MinUpAndDown..1;
            // with 0.9 the alpha pulses between 0.9 and 1. Only alpha changes, RGB stays as
            // captured in Start.
            float value = (1 + Mathf.Sin(angle * toRadians)) / 2;
            value = MinUpAndDown + value * (1f - MinUpAndDown);
            _text.color = new Color(_beginColor.r, _beginColor.g, _beginColor.b, value);
        }
    }
}
