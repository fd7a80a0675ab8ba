/*
 * Draws an aiming ray from this object's position toward a screen point. It bounces off walls for
 * up to four segments, and each segment is drawn by one child LineRenderer. RayBegin (or
 * GetWorldPosition on first use) collects the lines and starts a countdown. RayUpdate then redraws
 * the ray each frame, and RayEnd hides it. The countdown length, in seconds, comes from the
 * LaserAim skill level. If the countdown runs out, RayUpdate forces the queued ball and ends the
 * ray itself. With IsCalcMinCollider set, it also picks and highlights a ball hit by the ray, but
 * only if two rays offset sideways do not hit some other ball first.
 */
using System;
using System.Collections.Generic;
using Assets.Game.Contracts;
using Assets.Game.Enums;
using Assets.Game.Queue;
using Assets.Game.Quests;
using Assets.Game.Tools;
using Assets.GameIntegration.GoogleSheets.NeonBallsDB.Enums;
using TMPro;
using UnityEngine;

namespace Assets.Game.Enviroments
{
    public class LaserBeam : MonoBehaviour
    {
        private bool _isRayBegin = false;
        private Transform _tr;

        private DateTime _rayBeginTime;

        /// <summary>
        /// Sideways offset for the two side rays, a little more than half the ball size (BallSize /
        /// 1.8) on each side of the centre ray.
        /// </summary>
        private Vector2 _rayHalfSizeOffset;

        public bool IsCalcMinCollider;
        public Ball MinColliderBall;
        /// <summary>
        /// Sum of the drawn segment lengths, rebuilt from zero on each RayUpdate that draws.
        /// </summary>
        public float Distanse;

        public Camera GameCamera;
        public TextMeshProUGUI AimText;
        private DateTime _aimTo;
        private List<LineRenderer> _lines = new List<LineRenderer>();

        /// <summary>
        /// Starts the ray on first use, which also makes sure _tr is set before it is read.
        /// </summary>
        public Vector3 GetWorldPosition()
        {
            if (!_isRayBegin)
            {
                RayBegin();
                _isRayBegin = true;
            }

            return _tr.position;
        }

        public void RayBegin()
        {
            if (_tr == null)
                _tr = gameObject.transform;

            // The lines are gathered only once, from direct children in hierarchy order, and
            // segment index i draws with the i-th child. The segment loop uses indices 0 to 3.
            if (_lines.Count == 0)
                foreach (Transform item in _tr)
                    _lines.Add(item.GetComponent<LineRenderer>());

            _rayBeginTime = DateTime.Now;
            // Deadline = begin time plus the LaserAim skill value in seconds; the remaining time
            // is shown in AimText.
            _aimTo = _rayBeginTime.AddSeconds(PokemonTool.GetCurrentLevelSkillValue(PokemonType.LaserAim));
            _rayHalfSizeOffset = new Vector2(BallContainer.Instanse.BallSize / 1.8f, 0);
            _isRayBegin = true;
        }

        public void RayUpdate(Vector2 screenPositionFrom)
        {
            if (!_isRayBegin)
                return;

            var now = DateTime.Now;

            if (!IsCalcMinCollider)
            {
                // Without minimum-collider selection, nothing is drawn during the first 300 ms
                // after RayBegin.
                if ((now - _rayBeginTime).TotalMilliseconds < 300)
                    return;
            }
            else
            {
                // Cleared each update so that a ball selected in an earlier frame does not stay
                // selected when the ray no longer reaches it.
                MinColliderBall = null;
            }

            // ForceBall runs before RayEnd hides the ray, and SkipClick is set afterwards.
            if (now > _aimTo)
            {
                if (QueueBoard.Instanse != null)
                {
                    QueueBoard.Instanse.ForceBall();
                    RayEnd();
                    QueueBoard.Instanse.SkipClick = true;
                }
                return;
            }

            Distanse = 0;

            if (!AimText.enabled)
                AimText.enabled = true;

            AimText.text = QuestPrefs.GetMinutesTime(QuestPrefs.GetTotalSeconds(_aimTo, now));

            var screenPosFromEnd = GameCamera.WorldToScreenPoint(_tr.position);
            // Direction on screen from the ray origin toward screenPositionFrom, normalized and
            // then used as the world-space direction.
            var direction = (screenPositionFrom - (Vector2)screenPosFromEnd).normalized;

            var posFrom = (Vector2)_tr.position;
            var maxCount = 4;

            int i = 0;
            // Each wall hit starts the next segment at the hit point with x mirrored, as a bounce
            // off a vertical wall. The loop stops at the first hit that is not a wall, or when
            // nothing is hit.
            for (; i < maxCount; i++)
            {
                Vector2 posTo;
                var isWallHit = RayNext(posFrom, direction, i, out posTo);
                if (!isWallHit)
                    break;

                posFrom = posTo;
                direction.x *= -1;
            }

            for (i++; i < maxCount; i++)
                _lines[i].gameObject.SetActive(false);
        }

        /// <summary>
        /// Returns the nearest hit on the wall and beam layers within 1000 units. It scans every
        /// hit for the smallest distance instead of relying on the order of the returned array.
        /// </summary>
        private bool Hit(Vector2 posFrom, Vector2 direction, out RaycastHit2D minHit)
        {
            var hits = Physics2D.RaycastAll(posFrom, direction, 1000f, 
                LayerMask.GetMask(LayerType.WallCollision.ToString(), LayerType.BeamCollision.ToString()));
            
            if (hits.Length == 0)
            {
                minHit = new RaycastHit2D();
                return false;
            }

            minHit = hits[0];
            for (int i = 1; i < hits.Length; i++)
                if (hits[i].distance < minHit.distance)
                    minHit = hits[i];

            return true;
        }

        /// <summary>
        /// Draws segment index from posFrom to the nearest hit and returns true only when that hit
        /// is on the wall layer, so the caller can bounce.
        /// </summary>
        private bool RayNext(Vector2 posFrom, Vector2 direction, int index, out Vector2 posTo)
        {
            posTo = Vector2.zero;
            RaycastHit2D hit;
            var isHit = Hit(posFrom, direction, out hit);

            if (!isHit)
                return false;

            if (IsCalcMinCollider)
            {
                MinColliderBall = GetBallFromHit(hit);
                RaycastHit2D sideHit; 

                // If a side ray hits something nearer than the centre hit, and that thing is a
                // different ball not joined to the selected one, the selection is dropped because
                // another ball would block it. Hits whose parent name is not a number, such as
                // walls, never clear the selection.
                if (MinColliderBall != null && Hit(posFrom - _rayHalfSizeOffset, direction, out sideHit))
                    if (hit.distance > sideHit.distance && IsNotEqualBall(sideHit, MinColliderBall))
                        MinColliderBall = null;

                if (MinColliderBall != null && Hit(posFrom + _rayHalfSizeOffset, direction, out sideHit))
                    if (hit.distance > sideHit.distance && IsNotEqualBall(sideHit, MinColliderBall))
                        MinColliderBall = null;

                if (MinColliderBall != null)
                    MinColliderBall.SetAsSelected(true);
            }

            Distanse += hit.distance;
            posTo = posFrom + direction * hit.distance;

            var line = _lines[index];
            line.gameObject.SetActive(true);
            line.SetPosition(0, posFrom);
            line.SetPosition(1, posTo);

            // The line object is moved to the segment end point.
            line.transform.position = posTo;

            var layer = hit.collider.gameObject.layer;

            // Relies on the LayerType numeric value equaling the Unity layer index of the wall
            // layer.
            return layer == (int)LayerType.WallCollision;
        }

        /// <summary>
        /// Identifies balls by their collider's parent object name parsed as an id. Returns true
        /// only for a different ball that is not among the given ball's joints.
        /// </summary>
        private bool IsNotEqualBall(RaycastHit2D hit, Ball ball)
        {
            int parentId;
            if (hit.collider.transform.parent != null && int.TryParse(hit.collider.transform.parent.name, out parentId))
            {
                if (parentId != ball.Id)
                    return !ball.Joints.ContainsJoint(parentId);
            }

            return false;
        }

        /// <summary>
        /// Uses the same parent-name id lookup. Returns null when the collider has no parent or the
        /// name is not a number.
        /// </summary>
        private Ball GetBallFromHit(RaycastHit2D hit)
        {
            int parentId;
            if (hit.collider.transform.parent != null && int.TryParse(hit.collider.transform.parent.name, out parentId))
                return BallCollection.Balls[parentId];
            return null;
        }

        /// <summary>
        /// After this, RayUpdate does nothing until RayBegin runs again.
        /// </summary>
        public void RayEnd()
        {
            AimText.enabled = false;

            for (int i = 0; i < _lines.Count; i++)
                _lines[i].gameObject.SetActive(false);
            _isRayBegin = false;
        }
    }
}
