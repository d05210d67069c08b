using System;
using System.Collections.Generic;

namespace NorviVel.UniIx
{
    /// <summary>
    /// Interactive extensions for sequences: run an action on each item, cut a sequence into
    /// chunks, and number its items.
    /// </summary>
    public static class EnumerableExtensions
    {
        public static void ForEach<T>(this IEnumerable<T> source, Action<T> action)
        {
            foreach (var item in source)
            {
                action(item);
            }
        }

        /// <summary>
        /// Chunks of count items in order; the last chunk holds what is left and may be shorter.
        /// </summary>
        public static IEnumerable<IList<T>> Buffer<T>(this IEnumerable<T> source, int count)
        {
            var buffer = new List<T>(count);
            foreach (var item in source)
            {
                buffer.Add(item);
                if (buffer.Count == count)
                {
                    yield return buffer;
                    buffer = new List<T>(count);
                }
            }
            if (buffer.Count != 0)
            {
                yield return buffer;
            }
        }

        /// <summary>
        /// Pairs each item with its position, counting from 0.
        /// </summary>
        public static IEnumerable<IndexedValue<T>> Indexed<T>(this IEnumerable<T> source)
        {
            var index = 0;
            foreach (var item in source)
            {
                yield return new IndexedValue<T>(index++, item);
            }
        }
    }

    public struct IndexedValue<T>
    {
        public IndexedValue(int index, T value)
        {
            Index = index;
            Value = value;
        }

        public int Index { get; private set; }

        public T Value { get; private set; }
    }
}
