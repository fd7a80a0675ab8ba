/*
 * Holds a set of ids with capacity MaxBallCount. TryAppend does a linear search and adds only ids
 * not yet present; Clear resets the count without erasing the array.
 */
namespace Assets.Game.Contracts
{
    public class IdenityCollection
    {
        private int _count;
        private int[] _identities = new int[BallCollection.MaxBallCount];

        public IdenityCollection()
        {
        }

        public bool TryAppend(int id)
        {
            for (int i = 0; i < _count; i++)
            {
                if (_identities[i] == id)
                {
                    return false;
                }
            }

            _identities[_count] = id;
            _count++;

            return true;
        }

        public void Clear()
        {
            _count = 0;
        }
    }
}
