/*
 * Moves a sprite leg by leg along a list of points. Legs alternate between two sprites, and
 * first-sprite legs are shifted 10 units vertically. InitTrail must run before Update, since
 * Update reads the points. After the final point, the trail jumps back to the first point, waits
 * 700 to 1499 ms and picks a new speed.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Assets.Game.UI.Controls
{
    public class GameFrameTrailBehaviour : MonoBehaviour
    {
        /// <summary>
        /// At least two points are needed, because Update always reads the point after the current
        /// one.
        /// </summary>
        private List<Transform> _points;
        private DateTime _startTime;
        private int _currentPointIndex;
        private Transform _tr;
        private float _speed;

        private Sprite _sprite1;
        private Sprite _sprite2;
        private SpriteRenderer _renderer;

        private bool _isNextSprite;

        private static readonly Vector3 _yOffset = new Vector3(0, 10, 0);

        void Update()
        {
            if (DateTime.Now < _startTime)
                return;

            // The target is the point after the current one.
            var nextPoint = _points[_currentPointIndex + 1].position;

            // Legs shown with the first sprite aim 10 units below the point and start 10 above it
            // (in TrackNextPoint), so those legs run vertically offset from the second-sprite legs.
            if (!_isNextSprite)
            {
                nextPoint -= _yOffset;
            }

            var currentSpeed = _speed * Time.deltaTime;
            _tr.position = Vector3.MoveTowards(_tr.position, nextPoint, currentSpeed);

            // Within 0.01 units the sprite snaps onto the target and the next leg is set up.
            if (Vector3.Distance(_tr.position, nextPoint) < 0.01f)
            {
                _tr.position = nextPoint;
                TrackNextPoint();
            }
        }

        public void InitTrail(Sprite sprite1, Sprite sprite2, List<Transform> points, int delayMs, float speed)
        {
            _points = points;
            _tr = gameObject.transform;
            _renderer = _tr.GetComponent<SpriteRenderer>();
            // The start is staggered by a random 0 to 4999 ms plus delayMs.
            _startTime = DateTime.Now.AddMilliseconds(UnityEngine.Random.Range(0, 5000)).AddMilliseconds(delayMs);
            _speed = speed;
            _currentPointIndex = 0;
            // The first leg starts exactly on point 0 but aims 10 units below point 1.
            _tr.position = _points[_currentPointIndex].position;
            _sprite1 = sprite1;
            _sprite2 = sprite2;
            _renderer.sprite = sprite1;
            _isNextSprite = false;
        }

        private void TrackNextPoint()
        {
            _currentPointIndex++;

            // Example with 4 points: legs run 0→1, 1→2 and 2→3. Reaching point 3 raises the index
            // to 3, which is at least 3, so it resets to 0.
            if (_currentPointIndex >= _points.Count - 1)
            {
                _currentPointIndex = 0;
                _startTime = DateTime.Now.AddMilliseconds(Random.Range(700, 1500));
                _isNextSprite = false;
                // This is the integer overload, so the new speed is a whole number from 30 to 299.
                _speed = UnityEngine.Random.Range(30, 300);
            }
            else
            {
                // Example: leg 0 uses sprite1, leg 1 uses sprite2 and leg 2 uses sprite1 again.
                _isNextSprite = !_isNextSprite;
            }

            

            if (_isNextSprite)
            {
                _tr.position = _points[_currentPointIndex].position;
            }
            else
            {
                _tr.position = _points[_currentPointIndex].position + _yOffset;
            }

            _renderer.sprite = _isNextSprite ? _sprite2 : _sprite1;
        }
    }
}
