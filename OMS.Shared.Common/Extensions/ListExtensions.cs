/*
 * Collection helpers for cloning lists element by element, for splitting a list into fixed-size
 * chunks, and for emptiness checks in which a null list or dictionary counts as empty.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Shared.Common.Extensions
{
    public static class ListExtensions
    {
        public static IList<T> Clone<T>(this IList<T> listToClone) where T : ICloneable
        {
            return listToClone.Select(item => (T)item.Clone()).ToList();
        }

        /// <summary>
        /// Returns a fully built List, so every element is cloned once at call time, not lazily on
        /// each enumeration.
        /// </summary>
        public static IEnumerable<T> Clone<T>(this IEnumerable<T> listToClone) where T : ICloneable
        {
            return listToClone.Select(item => (T)item.Clone()).ToList();
        }

        /// <summary>
        /// Each chunk is a new list of up to chunkSize items, and only the last one can be shorter;
        /// 7 items with size 3 give chunks of 3, 3 and 1. An empty list gives no chunks.
        /// </summary>
        public static IList<List<T>> SplitToChunks<T>(this IList<T> list, int chunkSize)
        {
            var result = new List<List<T>>();

            for (var i = 0; i < list.Count; i += chunkSize)
            {
                result.Add(list.Skip(i).Take(chunkSize).ToList());
            }

            return result;
        }

        public static bool IsEmpty<T>(this IList<T> list)
        {
            return list == null || list.Count == 0;
        }

        public static bool IsNotEmpty<T>(this IList<T> list)
        {
            return !list.IsEmpty();
        }
        
        public static bool IsEmpty<TKey, TValue>(this IDictionary<TKey, TValue> dict)
        {
            return dict == null || dict.Count == 0;
        }

        public static bool IsNotEmpty<TKey, TValue>(this IDictionary<TKey, TValue> dict)
        {
            return !dict.IsEmpty();
        }
    }
}
