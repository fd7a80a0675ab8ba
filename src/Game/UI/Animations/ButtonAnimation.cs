/*
 * Slides a set of BombButton objects between a per-button position in PosesFrom and one shared
 * PoseTo point, fading them along the way. BeginAnimation snaps the buttons to the start of a move
 * and sets _state. Update then steps each button toward its destination every frame and sets its
 * alpha from the distance left. Once every button is within 0.1 of its destination, EndAnimation
 * snaps them in place, records _prevState and returns to None. BeginGameAnimation opens the
 * buttons and later closes them automatically, and BeginNextAnimation and CloseAll are ignored
 * until that close starts.
 */
using System.Linq;
using Assets.Game.UI.Animations.Enums;
using Assets.Game.UI.Controls;
using UnityEngine;

namespace Assets.Game.UI.Animations
{
    public class ButtonAnimation : MonoBehaviour
    {
        /// <summary>
        /// The direction of the last finished or forced move; BeginNextAnimation plays its inverse.
        /// </summary>
        private ButtonAnimationState _prevState;
        private ButtonAnimationState _state;

        /// <summary>
        /// Started in BeginGameAnimation, but only polled while _state is None, that is, after the
        /// opening move has finished.
        /// </summary>
        private CheckWait _beginGameAnimationCheck = new CheckWait(1500);
        private bool _isBeginGameAnimation;

        public float Speed;
        public BombButton[] Buttons;
        public Transform[] PosesFrom;
        public Transform PoseTo;

        #region [Unity-methods]

        private void Update()
        {
            // Idle branch: no move is running. It only waits for the automatic close that follows
            // BeginGameAnimation.
            if (_state == ButtonAnimationState.None)
            {
                if (_isBeginGameAnimation && _beginGameAnimationCheck.Check())
                {
                    _isBeginGameAnimation = false;

                    BeginAnimation(ButtonAnimationState.Close);
                }

                return;
            }

            bool allIsDone = true;

            for (int i = 0; i < Buttons.Length; i++)
            {
                // Despite the names, GetTransformFrom returns the destination of the current move
                // and GetTransformTo its start. Open runs from PoseTo to PosesFrom[i], and Close
                // runs back to PoseTo.
                var posTo = GetTransformTo(_state, i).position;
                var posFrom = GetTransformFrom(_state, i).position;

                var button = Buttons[i];

                button.ButtonTr.position = Vector3.MoveTowards(button.ButtonTr.position, posFrom, Time.deltaTime * Speed);

                // maxDistance is the full path length and currentDistance is the distance still
                // left to the destination.
                float maxDistance = Vector3.Distance(posTo, posFrom);
                float currentDistance = Vector3.Distance(button.ButtonTr.position, posFrom);

                // Alpha tracks progress minus 0.2, so it peaks at 0.8. Open rises from 0 to 0.8
                // and Close falls from 0.8 to 0; halfway along, the ratio 0.5 gives 0.3 in either
                // direction.
                if (_state == ButtonAnimationState.Open)
                {
                    button.SetAlpha(Mathf.Max(0f, (1 - currentDistance / maxDistance) - 0.2f));
                }
                else
                {
                    button.SetAlpha(Mathf.Max(0f, (currentDistance / maxDistance) - 0.2f));
                }

                // A move is finished only when every button is within 0.1; one lagging button
                // keeps the whole animation running.
                if (currentDistance > 0.1f)
                {
                    allIsDone = false;
                }
            }

            if (allIsDone)
            {
                EndAnimation(_state);
            }
        }

        #endregion

        private Transform GetTransformFrom(ButtonAnimationState state, int index)
        {
            switch (state)
            {
                case ButtonAnimationState.Open:
                    return PosesFrom[index];

                case ButtonAnimationState.Close:
                    return PoseTo;

                default:
                    return null;
            }
        }

        private Transform GetTransformTo(ButtonAnimationState state, int index)
        {
            switch (state)
            {
                case ButtonAnimationState.Open:
                    return PoseTo;

                case ButtonAnimationState.Close:
                    return PosesFrom[index];

                default:
                    return null;
            }
        }

        public void BeginGameAnimation()
        {
            _isBeginGameAnimation = true;

            _beginGameAnimationCheck.Process();

            BeginAnimation(ButtonAnimationState.Open);
        }

        public void BeginNextAnimation()
        {
            if (_isBeginGameAnimation)
            {
                return;
            }

            // Toggles direction: after a finished Open this closes, and after a Close it opens.
            BeginAnimation(InvertState(_prevState));
        }

        /// <summary>
        /// Hides the buttons at once, snapped to PoseTo with no animation.
        /// </summary>
        public void CloseAll()
        {
            if (_isBeginGameAnimation)
            {
                return;
            }

            EndAnimation(ButtonAnimationState.Close);
        }

        private ButtonAnimationState InvertState(ButtonAnimationState state)
        {
            switch (state)
            {
                case ButtonAnimationState.Open:
                    return ButtonAnimationState.Close;

                case ButtonAnimationState.Close:
                    return ButtonAnimationState.Open;

                default:
                    return ButtonAnimationState.None;
            }
        }

        /// <summary>
        /// Snapping to the end of the opposite move places every button at the full start of this
        /// move, even if a previous move was cut off midway. All buttons are activated so that
        /// buttons hidden by a Close can be seen opening.
        /// </summary>
        private void BeginAnimation(ButtonAnimationState state)
        {
            EndAnimation(InvertState(state));

            _state = state;

            for (int i = 0; i < Buttons.Length; i++)
            {
                var button = Buttons[i];

                button.gameObject.SetActive(true);
            }
        }

        /// <summary>
        /// Places each button at the destination of state, and a Close also deactivates it. Setting
        /// _state to None stops Update from moving anything further.
        /// </summary>
        private void EndAnimation(ButtonAnimationState state)
        {
            for (int i = 0; i < Buttons.Length; i++)
            {
                var button = Buttons[i];

                button.ButtonTr.position = GetTransformFrom(state, i).position;

                switch (state)
                {

                    case ButtonAnimationState.Open:
                        button.gameObject.SetActive(true);
                        break;

                    case ButtonAnimationState.Close:
                        button.gameObject.SetActive(false);
                        break;
                }
            }

            _prevState = state;

            _state = ButtonAnimationState.None;
        }

    }
}
