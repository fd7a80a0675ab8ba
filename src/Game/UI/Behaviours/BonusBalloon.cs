/*
 * Moves a pooled item along a wave-shaped path from a start point to an end point over a set
 * number of seconds, then releases it through DestroyItem. Play must run before Update does
 * anything useful, because it stores the endpoints, the duration and the start time that Update
 * measures from. If a ball still marked as coming from the queue enters the trigger while this
 * object is on layer 8, that ball is marked as died and the item is released early.
 */
using System;
using Assets.Game.Contracts;
using Assets.Game.Core;
using Assets.Game.Core.Pooling.Base;
using Assets.Game.Enums;
using Assets.Game.Tools;
using UnityEngine;

namespace Assets.Game.UI.Behaviours
{
    public class BonusBalloon : PoolingItemBase
    {
        [Mapping(".")]
        [SerializeField]
        private Transform _tr;
        private int _coinsCount = 100;

        private Vector3 _fromPos;
        private Vector3 _toPos;
        private float _maxTimeSeconds;
        private DateTime _timeBegin;
        private float _delay;

        void Update()
        {
            // Elapsed wall-clock seconds since Play, minus _delay. For example, 2.5 s elapsed with
            // a 0.5 s delay gives 2.0, and the next line clamps any negative value to 0.
            float second = (float)((DateTime.Now - _timeBegin).TotalMilliseconds / 1000d) - _delay;
            second = Mathf.Max(0f, second);
            _tr.position = GlobalTool.WaveLerp(_fromPos, _toPos, second, _maxTimeSeconds, 0f, 150f, 0f, 3f);
            // The item is released once elapsed time reaches the duration, so a duration of 0
            // releases it on the first frame.
            if (second >= _maxTimeSeconds)
                DestroyItem();
        }

        public void Play(Vector3 from, Vector3 to, float maxTimeSeconds)
        {
            _fromPos = from;
            _toPos = to;
            _maxTimeSeconds = maxTimeSeconds;
            _tr.position = _fromPos;
            _timeBegin = DateTime.Now;
        }

        void OnTriggerEnter2D(Collider2D collider)
        {
            if (gameObject.layer != 8)
                return;

            int index;

            // The collider's name is read as an index into BallCollection.Balls. Non-numeric names
            // and out-of-range indexes are ignored.
            if (!int.TryParse(collider.name, out index))
                return;

            if (index < 0 || index >= BallCollection.Balls.Length)
                return;

            var ball = BallCollection.Balls[index];

            if (ball == null)
            {
                Debug.Log("Ball is null " + collider.name + " " + gameObject.name);
                return;
            }
            
            if (!ball.IsFromQueue)
                return;
            SpecState spec;
            Vector2 pos;
            int indexBall;
            // The out values are not used; only the died marking and the release matter here.
            ball.Joints.SetAsDied(out spec, out pos, out indexBall);
            DestroyItem();
            Debug.Log("Yes");
        }
    }
}
