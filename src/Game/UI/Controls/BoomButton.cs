/*
 * Runs a timed countdown that, after Begin, shows a number falling from seven, one step per
 * elapsed second, with a tick sound each step. It hides itself once the count passes seven steps
 * or no special balls remain. Clicking it sets the queue board's skip flag, queues every special
 * ball for destruction and hides the button.
 */
using Assets.Game.Contracts;
using Assets.Game.Enums;
using Assets.Game.Queue;
using Assets.GameIntegration.Access;

using System;

using TMPro;

using UnityEngine;

namespace Assets.Game.UI.Controls
{
    public class BoomButton : MonoBehaviour
    {
        #region Fields

        private const int MaxSecond = 7;

        private DateTime _startTime;

        private int _currentSecond;

        private TextMeshProUGUI _text;

        #endregion Fields

        #region Methods

        /// <summary>
        /// Must run before Update, which reads _text and _startTime.
        /// </summary>
        public void Begin()
        {
            _text = gameObject.transform.Find("Text").GetComponent<TextMeshProUGUI>();
            _text.text = $"{MaxSecond}";
            _currentSecond = 0;
            _startTime = DateTime.Now;
        }

        private void Update()
        {
            double elapsedSeconds = (DateTime.Now - _startTime).TotalSeconds;

            // One step per frame at most; e.g. at 2.3 s with _currentSecond 2, shows 5 and
            // advances to 3.
            if (elapsedSeconds > _currentSecond)
            {
                _text.text = $"{MaxSecond - _currentSecond}";
                _currentSecond++;

                AudioAccess.PlaySound(SoundType.MechTick, false);

                if (!BallCollection.HasSpecBalls() || _currentSecond > MaxSecond)
                {
                    Hide();
                }
            }
        }

        public void OnBoomClick()
        {
            QueueBoard.Instanse.SkipClick = true;
            Boom();
            Hide();
        }

        private void Boom()
        {
            BallCollection.AppendAllSpecBallsToDestroy();
        }

        private void Hide()
        {
            gameObject.SetActive(false);
        }

        #endregion Methods
    }
}
