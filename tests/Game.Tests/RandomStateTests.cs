using System.Collections.Generic;
using Assets.Game.Contracts;
using Assets.Game.Enums;
using Assets.Game.Enviroments;
using Assets.GameIntegration.Serialization;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class RandomStateTests
    {
        private static List<int> Draws(RandomBalls random, bool isPressVisible, int count)
        {
            List<int> result = new List<int>();
            for (int i = 0; i < count; i++)
            {
                result.Add(random.NextTypeId(isPressVisible, null, 0));
            }
            return result;
        }

        // Game-state balls of the given types in the last slots of the field.
        private static void PutOnField(params int[] typeIds)
        {
            for (int i = 0; i < typeIds.Length; i++)
            {
                Ball ball = new GameObject("ball").AddComponent<Ball>();
                ball.State = BallState.Game;
                ball.TypeId = typeIds[i];
                BallCollection.Balls[BallCollection.MaxBallCount - 1 - i] = ball;
            }
        }

        private static void ClearField()
        {
            for (int i = 0; i < BallCollection.Balls.Length; i++)
            {
                BallCollection.Balls[i] = null;
            }
        }

        [Fact]
        public void RestoredBallGeneratorsContinueTheSameDraws()
        {
            try
            {
                // The field's generator: two opening rows (with the neighbours' types) and then
                // plain rows.
                RandomBalls field = new RandomBalls(403, BallState.Game, 6);
                int[] types = { 7, 7, 7, 7, 7, 7, 7, 7 };
                for (int row = 0; row < 2; row++)
                {
                    for (int i = 0; i < 7; i++)
                    {
                        types[i] = field.NextTypeId(false, types, i);
                    }
                }
                Draws(field, false, 20);

                // The queue's generator: its first balls while rows are laid, then picks among the
                // colours in play, with one colour left (nothing drawn) and with two.
                RandomBalls queue = new RandomBalls(403, BallState.Queue, 6, new RandomBalls(403, BallState.Game, 6));
                Draws(queue, false, 5);
                PutOnField(4);
                Assert.Equal(new List<int> { 4, 4 }, Draws(queue, true, 2));
                ClearField();
                PutOnField(1, 3);
                Draws(queue, true, 6);
                ClearField();

                RandomBalls restoredField = RandomBalls.Deserialize(field.Serialize());
                RandomBalls restoredQueue = RandomBalls.Deserialize(queue.Serialize());

                Assert.Equal(Draws(field, false, 40), Draws(restoredField, false, 40));

                PutOnField(0, 2, 5);
                List<int> picks = Draws(queue, true, 40);
                Assert.Equal(picks, Draws(restoredQueue, true, 40));
                Assert.Contains(0, picks);
                Assert.Contains(2, picks);
                Assert.Contains(5, picks);
                Assert.Equal(3, new HashSet<int>(picks).Count);
                ClearField();

                // The queue's view of the field goes on in step too.
                Assert.Equal(Draws(queue, false, 20), Draws(restoredQueue, false, 20));
            }
            finally
            {
                ClearField();
            }
        }

        [Fact]
        public void RestoredPercentRollContinuesTheSameRolls()
        {
            RandomPercent roll = new RandomPercent(30, 100).SetSeed(17);
            for (int i = 0; i < 140; i++)
            {
                roll.IsGoodTry();
            }

            RandomPercent restored = SerializeHelper.DeSerializeOne<RandomPercent>(SerializeHelper.Serialize(roll));

            List<bool> expected = new List<bool>();
            List<bool> actual = new List<bool>();
            for (int i = 0; i < 200; i++)
            {
                expected.Add(roll.IsGoodTry());
                actual.Add(restored.IsGoodTry());
            }
            Assert.Equal(expected, actual);
        }
    }
}
