/*
 * Fixed-capacity last-in-first-out buffer of balls, with Count marking the top. Push, Pop and
 * Clear only move Count, so callers must keep it between 0 and MaxBallCount, and Clear leaves old
 * references in Index.
 */
using System;

namespace Assets.Game.Contracts
{
    public class BallStack
    {
        public int Count;
        public Ball[] Index = new Ball[BallCollection.MaxBallCount];

        public BallStack()
        {

        }

        public void Clear()
        {
            this.Count = 0;
        }

        public void Push(Ball ball)
        {
            this.Index[this.Count] = ball;
            this.Count++;
        }

        /// <summary>
        /// Compares by Id, not by reference, over the first Count entries.
        /// </summary>
        public bool Exists(Ball ball)
        {
            for (int i = 0; i < Count; i++)
            {
                if (Index[i].Id == ball.Id)
                    return true;
            }
            return false;
        }

        public Ball Pop()
        {
            Count--;
            return Index[Count];
        }
    }
}
