using Assets.Game.Contracts.Serialize;
using Assets.Game.Enums;

namespace Assets.Game.Contracts
{
    /// <summary>
    /// Seeded ball-colour picker of one BallState. The field's picker (no gameRandom) draws every
    /// colour from its seed. The queue's picker carries a copy of the field's picker (same seed)
    /// as its view of the field: while rows are still being laid it hands out the colours in the
    /// order the field gets them, and once every row is laid (isPressVisible) it picks among the
    /// colours still in play on the field.
    /// </summary>
    public class RandomBalls
    {
        /// <summary>
        /// The same colour comes at most this many times in a row from the seed.
        /// </summary>
        private const int MaxDublicateCount = 2;

        private BallState _state;
        private int _seed;
        private int _typeCount;
        private RandomBalls _gameRandom;
        private FixedRandom _random;

        /// <summary>
        /// Draws taken from _random so far, replayed by Deserialize. The field's picker counts
        /// every draw; the queue's picker only the draws among the colours in play that used its
        /// seed.
        /// </summary>
        private int _nextCount;

        public RandomBalls(int seed, BallState state, int typeCount)
            : this(seed, state, typeCount, null)
        {
        }

        public RandomBalls(int seed, BallState state, int typeCount, RandomBalls gameRandom)
        {
            _seed = seed;
            _state = state;
            _typeCount = typeCount;
            _gameRandom = gameRandom;
            _random = new FixedRandom(seed, MaxDublicateCount);
        }

        /// <summary>
        /// Returns a type id in [0, typeCount). types is null outside the opening rows; there it
        /// holds the neighbours' type ids per column (7 = empty) and index is the column.
        /// </summary>
        public int NextTypeId(bool isPressVisible, int[] types, int index)
        {
            if (_gameRandom == null)
            {
                // The field's picker is only called while rows are laid (rows past MaxLineCount
                // are dark), so isPressVisible does not concern it.
                _nextCount++;
                return AvoidNeighbours(_random.NextFromQueue(0, _typeCount, false), types, index);
            }

            if (!isPressVisible)
            {
                return _gameRandom.NextTypeId(false, types, index);
            }

            // FixedRandom draws from its seed only when more than one colour is in play, so only
            // those picks are counted.
            if (BallCollection.GetGameTypesCount() > 1)
            {
                _nextCount++;
            }
            return _random.NextFromQueue(0, _typeCount, true);
        }

        /// <summary>
        /// On opening rows types[index - 1] already holds the new row's left neighbour and
        /// types[index], types[index + 1] the previous row's balls below. A colour equal to one of
        /// them is moved on to the next colour that equals none, so the opening rows hold no group
        /// that would burst as soon as the next row is laid. Nothing more is drawn from the seed,
        /// so a replay without the types stays in step.
        /// </summary>
        private int AvoidNeighbours(int typeId, int[] types, int index)
        {
            if (types == null)
            {
                return typeId;
            }

            for (int i = 0; i < _typeCount; i++)
            {
                int next = (typeId + i) % _typeCount;
                if ((index == 0 || types[index - 1] != next) && types[index] != next && types[index + 1] != next)
                {
                    return next;
                }
            }
            return typeId;
        }

        public RandomInfo Serialize()
        {
            return new RandomInfo
            {
                State = _state,
                GameRandom = _gameRandom == null ? null : _gameRandom.Serialize(),
                TypeCount = _typeCount,
                Seed = _seed,
                NextCount = _nextCount
            };
        }

        /// <summary>
        /// Rebuilds the picker and replays its NextCount draws, so a restored game continues the
        /// same sequence.
        /// </summary>
        public static RandomBalls Deserialize(RandomInfo info)
        {
            RandomBalls gameRandom = info.GameRandom == null ? null : Deserialize(info.GameRandom);
            RandomBalls random = new RandomBalls(info.Seed, info.State, info.TypeCount, gameRandom);
            for (int i = 0; i < info.NextCount; i++)
            {
                if (gameRandom == null)
                {
                    random._random.NextFromQueue(0, random._typeCount, false);
                }
                else
                {
                    // A pick among the colours in play takes exactly one draw from the seed and
                    // leaves the repeat count alone.
                    random._random.NextInt(0, random._typeCount);
                }
            }
            random._nextCount = info.NextCount;
            return random;
        }
    }
}
