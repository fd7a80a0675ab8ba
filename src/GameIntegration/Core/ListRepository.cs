/*
 * Groups a list by a key selector so that every item sharing a key can be fetched together, and
 * each group keeps the input order.
 */
using System;
using System.Collections.Generic;

namespace Assets.GameIntegration.Core
{
    public class ListRepository<T, TKey>
    {
        private IList<T> _values;
        private Dictionary<TKey, List<T>> _dict = new Dictionary<TKey, List<T>>();

        public ListRepository(IList<T> values, Func<T, TKey> func)
        {
            _values = values;
            for (int i = 0; i < values.Count; i++)
            {
                T value = values[i];
                TKey key = func(value);
                List<T> group;
                if (!_dict.TryGetValue(key, out group))
                {
                    group = new List<T>();
                    _dict.Add(key, group);
                }
                group.Add(value);
            }
        }

        public IList<T> GetValues() { return _values; }

        public bool IsExists(TKey id) { return _dict.ContainsKey(id); }

        /// <summary>
        /// A key with no group throws KeyNotFoundException from the dictionary indexer, so call
        /// IsExists first.
        /// </summary>
        public List<T> GetById(TKey id)
        {
            return _dict[id];
        }
    }
}
