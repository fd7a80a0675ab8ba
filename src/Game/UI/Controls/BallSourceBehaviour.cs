/*
 * Ends the game when a ball that is not from the queue reaches this trigger and at least 15 joints
 * are counted for it. The test flag IsDisableEndGame turns the check off. EndGame receives true
 * when the board of the current game types is not empty.
 */
using System.Collections.Generic;
using Assets.Game.Contracts;
using Assets.Game.UI.Tests;
using UnityEngine;

namespace Assets.Game.UI.Controls
{
    public class BallSourceBehaviour : MonoBehaviour
    {
        void OnTriggerEnter2D(Collider2D collider)
        {
            if (TestAutoLevelFrame.IsDisableEndGame)
                return;

            int index;

            // The collider's name is used as the ball index, and non-numeric names are skipped.
            if (!int.TryParse(collider.name, out index))
                return;

            var ball = BallCollection.Balls[index];

            if (ball == null || ball.IsFromQueue || ball.Joints.GetAllJointCount(new List<JointCollection>(), 15) < 15)
                return;

            BallContainer.Instanse.EndGame(!BallCollection.IsGameEmpty(BallCollection.GetGameTypes()));
        }
    }
}
