/*
 * Small collection helpers built on Contains, Count and a single pass over a sequence.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace TelteZo.Domain.Common
{
    public static class LinqExtensions
    {
        public static bool HasIndex<T>(this ICollection<T> source, int index)
        {
            // Only compares with Count: index 2 in a three-item collection gives true, and a
            // negative index gives true for any collection, even an empty one.
            return source.Count > index;
        }


        public static bool DoesNotContain<T>(this IEnumerable<T> source, T item)
        {
            return !source.Contains(item);
        }


        public static bool ContainsOnly<T>(this ICollection<T> source, T item)
        {
            // True only for a single-item collection whose item equals the given one.
            return source.Contains(item) && source.Count == 1;
        }


        public static void AddIfNotContains<T>(this ICollection<T> source, T item)
        {
            if (!source.Contains(item))
            {
                source.Add(item);
            }
        }


        /// <summary>
        /// Returns default for an empty sequence; otherwise returns the first element with the
        /// smallest key, since a tie does not replace it. For keys 3, 1, 1 the second element wins.
        /// The selector runs once per element.
        /// </summary>
        public static TSource MinByOrDefault<TSource, TKey>(this IEnumerable<TSource> source, Func<TSource, TKey> selector)
        {
            var comparer = Comparer<TKey>.Default;
            using (var sourceIterator = source.GetEnumerator())
            {
                if (!sourceIterator.MoveNext())
                {
                    return default(TSource);
                }
                var min = sourceIterator.Current;
                var minKey = selector(min);
                while (sourceIterator.MoveNext())
                {
                    var candidate = sourceIterator.Current;
                    var candidateProjected = selector(candidate);
                    if (comparer.Compare(candidateProjected, minKey) < 0)
                    {
                        min = candidate;
                        minKey = candidateProjected;
                    }
                }
                return min;
            }
        }
    }
}
