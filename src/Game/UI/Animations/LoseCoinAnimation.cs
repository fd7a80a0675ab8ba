/*
 * Bobs the object up and down around the local position it had at Start, following a sine wave of
 * amplitude MaxUpAndDown. The angle advances Speed degrees per second and wraps at 360. With the
 * defaults, one cycle takes 1.8 s and the offset spans ±2 local units.
 */
using UnityEngine;

namespace Assets.Game.UI.Animations
{
    public class LoseCoinAnimation : MonoBehaviour
    {
        #region [Private-fields]

        private float angle;
        private Vector3 _beginPos;
        private Transform _tr;
        private float toRadians = (float)System.Math.PI / 180;

        #endregion

        #region [Public-fields]

        public float MaxUpAndDown = 2;
        public float Speed = 200;

        #endregion

        #region [Unity-methods]

        void Start()
        {
            _tr = gameObject.transform;
            _beginPos = _tr.localPosition;
        }


        void Update()
        {
            angle += Speed * Time.deltaTime;
            if (angle > 360f)
            {
                angle -= 360;
            }

            Vector3 newPos = new Vector3(0, MaxUpAndDown * Mathf.Sin(angle * toRadians));

            _tr.localPosition = _beginPos + newPos;
        }

        #endregion
    }
}
