using System;
using System.Collections.Generic;

namespace Assets.Game.Tools
{
    /// <summary>
    /// Seeded draw without repeats: each pass hands out every item once in a random order, and the
    /// same seed always gives the same order.
    /// </summary>
    public class RandomConvergent<T>
    {
        private IList<T> _items;
        private List<T> _left;
        private Random _rnd;

        public RandomConvergent(IList<T> items, int seed)
        {
            _items = items;
            _left = new List<T>(items);
            _rnd = new Random(seed);
        }

        /// <summary>
        /// True once every item of the pass has been drawn.
        /// </summary>
        public bool IsEof()
        {
            return _left.Count == 0;
        }

        /// <summary>
        /// Starts a new pass over all items; the seeded order carries on from the last draw.
        /// </summary>
        public void Reset()
        {
            _left.Clear();
            _left.AddRange(_items);
        }

        public T Next()
        {
            int index = _rnd.Next(0, _left.Count);
            T item = _left[index];
            _left.RemoveAt(index);
            return item;
        }
    }
}
