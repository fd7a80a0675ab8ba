/*
 * Moves its GameObject toward Target at Speed units per second while _isStarted is true. Within
 * 0.1 it snaps onto the target, stops and calls Callback.OnEnd with itself.
 */
using Assets.Game.UI.Animations.Base;
using UnityEngine;

namespace Assets.Game.UI.Animations
{
    public class MoveTargetAnimation : MonoBehaviour
    {
        private bool _isStarted;
        private Transform _tr;

        public ICallBack Callback;

        public Transform Target;

        public float Speed;
        #region [Unity-methods]

        private void Update()
        {
            if (!_isStarted)
            {
                return;
            }

            if (_tr == null)
            {
                _tr = gameObject.transform;
            }

            float stepDistance = Speed * Time.deltaTime;

            _tr.position = Vector3.MoveTowards(_tr.position, Target.position, stepDistance);

            // The distance uses Vector2, so only x and y count; a target that differs only in z is
            // treated as reached.
            float distance = Vector2.Distance(_tr.position, Target.position);

            if (distance < 0.1f)
            {
                _tr.position = Target.position;
                _isStarted = false;

                if (Callback != null)
                {
                    Callback.OnEnd(this);
                }
            }
        }

        #endregion
    }
}
