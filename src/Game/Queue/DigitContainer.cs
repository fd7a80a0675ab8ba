/*
 * Keeps a fixed pool of child Digit objects for floating score text and reuses them. Start gathers
 * and hides the children once, and AppendDigit shows the first hidden one at the given position.
 * OnBeginStage applies the current language font to every pooled digit.
 */
using System.Collections.Generic;
using Assets.Game.Enviroments;
using Assets.Game.Tools;
using UnityEngine;

namespace Assets.Game.Queue
{
    public class DigitContainer : MonoBehaviour
    {
        /// <summary>
        /// Assigned in Start, so it stays unset until this component's Start has run.
        /// </summary>
        public static DigitContainer Instanse;

        List<Digit> _digits = new List<Digit>();

        void Start()
        {
            Instanse = this;

            // The pool is filled once from direct children, each of which must carry a Digit
            // component. They start hidden, so all of them are free.
            if (_digits.Count == 0)
                foreach (Transform child in gameObject.transform)
                {
                    var digit = child.GetComponent<Digit>();

                    digit.gameObject.SetActive(false);
                    _digits.Add(digit);
                }
        }

        public void OnBeginStage()
        {
            var font = TranslateHelper.GetCurrentFont();

            for (int i = 0; i < _digits.Count; i++)
            {
                _digits[i].SetCurrentFont(font);
            }
        }

        public void AppendDigit(Vector2 pos, string score, Color color)
        {
            for (var i = 0; i < _digits.Count; i++)
            {
                var digit = _digits[i];

                // Visible digits are still in use; the first hidden one is taken. When every digit
                // is visible, the request is dropped silently.
                if (digit.gameObject.activeSelf) continue;

                digit.gameObject.SetActive(true);
                digit.SetScore(pos, score,color);

                return;
            }
        }
    }
}
