/*
 * Loop helpers over sequences and lists. All run eagerly except Generate, which yields lazily. A
 * null source or delegate throws when it is used.
 */
using System;
using System.Collections.Generic;

namespace Core.Extensions
{
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        public static void ForEach<T>(this IEnumerable<T> source, Action<T, int> action)
        {
            int index = 0;
            foreach (var item in source)
            {
                // The index counts items in the order they are enumerated, starting at 0.
                action(item, index++);
            }
        }

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (var item in items)
            {
                collection.Add(item);
            }
        }

        /// <summary>
        /// Each removal at the same index shifts later items down. Example: a,b,c,d with index 1
        /// and count 2 removes b, then c, leaving a,d. Positions out of range throw from RemoveAt.
        /// </summary>
        public static void RemoveRange<T>(this IList<T> list, int index, int count)
        {
            for (int i = 0; i < count; i++)
            {
                list.RemoveAt(index);
            }
        }

        public static int FindIndex<T>(this IList<T> list, Predicate<T> match)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (match(list[i]))
                {
                    return i;
                }
            }

            // Returns -1 when no item matches, including on an empty list.
            return -1;
        }

        public static int ExIndexOf<T>(this IList<T> list, Func<T, bool> match)
        {
            return list.FindIndex(item => match(item));
        }

        /// <summary>
        ///  The smallest element by the comparer, or the default when there is none.
        /// </summary>
        public static T MinElement<T>(this IEnumerable<T> source, IComparer<T> comparer)
        {
            // The found flag lets the first item become the minimum even when it equals
            // default(T). Ties keep the earlier item, since only a strictly smaller comparison
            // replaces it.
            var found = false;
            var min = default(T);
            foreach (var item in source)
            {
                if (!found || comparer.Compare(item, min) < 0)
                {
                    min = item;
                    found = true;
                }
            }

            return min;
        }

        /// <summary>
        ///  The seed, then each next element, until one is null.
        /// </summary>
        public static IEnumerable<T> Generate<T>(this T seed, Func<T, T> next) where T : class
        {
            // next runs only when the consumer asks for another item; a null seed yields nothing.
            for (var item = seed; item != null; item = next(item))
            {
                yield return item;
            }
        }
    }
}
