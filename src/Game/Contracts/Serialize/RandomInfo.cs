/*
 * Plain saved state of a random source: ball state, type count, seed, draw count and a nested
 * RandomInfo.
 */
#region

using Assets.Game.Enums;

#endregion

namespace Assets.Game.Contracts.Serialize
{
    public class RandomInfo
    {
        public BallState State;
        public RandomInfo GameRandom;
        public int TypeCount;
        public int Seed;
        public int NextCount;
    }
}
