using System;
using System.Collections.Generic;

namespace Assets.Game.Tools
{
    /// <summary>
    /// Index-based replacements for a few System.Linq calls, returning lists rather than lazy
    /// sequences.
    /// </summary>
    public static class LinqTool
    {
        public static List<T> Where<T>(this IList<T> list, Func<T, bool> predicate)
        {
            List<T> result = new List<T>();
            for (int i = 0; i < list.Count; i++)
            {
                if (predicate(list[i]))
                {
                    result.Add(list[i]);
                }
            }
            return result;
        }

        public static T FirstOrDefault<T>(IList<T> list, Func<T, bool> predicate)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (predicate(list[i]))
                {
                    return list[i];
                }
            }
            return default(T);
        }

        /// <summary>
        /// Mean of the set (positive) values after dropping one smallest and one largest; unset 0
        /// entries are skipped. Returns 0 when fewer than three are set, so the caller keeps its
        /// default.
        /// </summary>
        public static float AverageWithoutExtremums(float[] values)
        {
            int count = 0;
            float sum = 0;
            float min = float.MaxValue;
            float max = float.MinValue;
            for (int i = 0; i < values.Length; i++)
            {
                float value = values[i];
                if (value > 0)
                {
                    count++;
                    sum += value;
                    min = Math.Min(min, value);
                    max = Math.Max(max, value);
                }
            }

            if (count < 3)
            {
                return 0;
            }
            return (sum - min - max) / (count - 2);
        }
    }
}
