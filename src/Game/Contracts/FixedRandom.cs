/*
 * Seeded random source for ball type ids. With isPressVisible it picks one type id uniformly from
 * those present among Game-state balls. Otherwise it draws from [from, to) and rejects a draw that
 * would repeat the same value more than maxDublicateCount times in a row. When no type is present
 * it asks DestroyBallMachine to check for end of game and returns the last drawn id.
 */
using Assets.Game.Machines;
using Assets.GameIntegration.Access;
using System;
using UnityEngine;

namespace Assets.Game.Contracts
{
    public class FixedRandom
    {
        /// <summary>
        /// Seeded, so the same seed and the same sequence of calls give the same values.
        /// </summary>
        private System.Random _rnd;
        private int _maxDublicateCount;
        private int _dublicateId;
        private int _dublicateCount;

        public FixedRandom(int seed, int maxDublicateCount)
        {
            _maxDublicateCount = maxDublicateCount;
            _dublicateId = 0;
            _dublicateCount = 0;
            _rnd = new System.Random(seed);
        }

        public int NextFromQueue(int from, int to, bool isPressVisible)
        {
            bool[] types = null;
            if (isPressVisible)
            {
                types = BallCollection.GetGameTypes();
                int count = 0;
                for (int i = 0; i < types.Length; i++)
                {
                    if (types[i])
                        count++;
                }

                if (count == 0)
                {
                    DestroyBallMachine.Instanse.CheckEndGame(true);
                    return _dublicateId;
                }

                // A draw is used only when more than one type exists, so the single-type case
                // leaves the seeded sequence where it was.
                int pickedIndex = count == 1 ? 0 : NextInt(0, count);

                count = 0;
                for (int i = 0; i < types.Length; i++)
                {
                    if (types[i])
                    {
                        if (count == pickedIndex)
                            return i;
                        count++;
                    }
                }

                DestroyBallMachine.Instanse.CheckEndGame(true);
                return _dublicateId;
            }

            else
            {              

                // Allows up to 50 attempts, and rejected draws still extend the run. Example with
                // max 2: a run of 3,3 has count 2; drawing 3 again makes it 3, which is rejected;
                // drawing 4 then resets the count to 1 and is returned.
                for (int i = 0; i < 50; i++)
                {
                    int r = NextInt(from, to);

                    if (_dublicateId == r)
                        _dublicateCount++;
                    else
                        _dublicateCount = 1;
                    _dublicateId = r;

                    if (_dublicateCount <= _maxDublicateCount)
                        return r;
                }

                // After 50 rejections it returns the repeated value anyway and restarts the run
                // count at 1.
                _dublicateCount = 1;
                return _dublicateId;

            }
        }
               
        /// <summary>
        /// The upper bound is exclusive.
        /// </summary>
        public int NextInt(int from, int to)
        {
            return _rnd.Next(from, to);
        }
    }
}
