/*
 * When a collision's object name parses as a ball id and that ball came from the queue, reflects
 * the ball's motion and plays the wall hit sound; other collisions are ignored.
 */
using Assets.Game.Contracts;
using Assets.GameIntegration.Access;
using UnityEngine;
using Assets.Game.Enums;

namespace Assets.Game.Enviroments
{
    public class Wall : MonoBehaviour
    {
        public void OnCollisionEnter2D(Collision2D collision)
        {
            int idBall;
            if (!int.TryParse(collision.gameObject.name, out idBall))
                return;

            var ball = BallCollection.Balls[idBall];
            if (ball != null && ball.IsFromQueue)
            {
                ball.PhysReflection();
                PlayWall(ball.GetWorldPosition().y);
            }
        }

        public void PlayWall(float yPos)
        {
            AudioAccess.PlaySound(SoundType.WallHit, false);
        }
    }
}
