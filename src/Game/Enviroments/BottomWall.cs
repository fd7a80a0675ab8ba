/*
 * A collider entering this trigger whose name parses as a ball Id gets that ball rendered dead;
 * other names and empty slots are ignored.
 */
using UnityEngine;

namespace Assets.Game.Enviroments
{
    public class BottomWall : MonoBehaviour
    {
        private void OnTriggerEnter2D(Collider2D collider)
        {
            int id;
            if (!int.TryParse(collider.name, out id))
            {
                return;
            }
            var ball = Assets.Game.Contracts.BallCollection.Balls[id];
            if (ball != null)
            {
                ball.Joints.RenderAsDead(ball.SpecState, true);
            }
        }
    }
}
