/*
 * Keeps a list of values together with a dictionary index for lookup by key. The index is built
 * either from an existing dictionary or by applying a key selector to each item. Both constructors
 * fill the index only once, so later changes to the list do not show up in lookups.
 */
using System;
using System.Collections.Generic;

namespace Assets.GameIntegration.Core
{
    public class KeyRepository<T, TKey>
    {
        private IList<T> _values;

        private Dictionary<TKey, T> _dict = new Dictionary<TKey, T>();

        public KeyRepository(Dictionary<TKey, T> dict)
        {
            _dict.Clear();
            List<T> list = new List<T>();
            foreach (var item in dict)
            {
                list.Add(item.Value);
                _dict.Add(item.Key, item.Value);
            }
            _values = list;
        }

        public KeyRepository(IList<T> values, Func<T, TKey> func)
        {
            _values = values;
            for (int i = 0; i < values.Count; i++)
            {
                T value = values[i];
                // A duplicate key makes Dictionary.Add throw, so every item must map to a distinct
                // key.
                _dict.Add(func(value), value);
            }
        }

        public IList<T> GetValues() { return _values; }

        public bool IsExists(TKey id) { return _dict.ContainsKey(id); }

        /// <summary>
        /// Returns default(T), which is null for reference types, instead of throwing when the key
        /// is missing.
        /// </summary>
        public T GetByIdOrEmpty(TKey id)
        {
            if (!IsExists(id))
            {
                return default(T);
            }
            return GetById(id);
        }

        public T GetById(TKey id)
        {
            if (!_dict.ContainsKey(id))
            {
                throw new ArgumentOutOfRangeException("Text " + id + " not found");
            }
            return _dict[id];
        }
    }
}
