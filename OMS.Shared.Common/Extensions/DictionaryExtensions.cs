/*
 * Extension helpers that convert between dictionaries and key/value lists, group a sequence into a
 * key-to-list dictionary, and look up or insert entries without throwing on missing or duplicate
 * keys. The one- and two-selector MakePairs overloads forward to the four-argument one with a null
 * comparer, so grouping uses the default equality of TKey; the one-selector form passes
 * IdentityFunction, so each grouped element is the source item itself.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Shared.Common.Extensions
{
    public static class DictionaryExtensions
    {
        public static IList<KeyValuePair<TKey, TValue>> ToKeyValuePairs<TKey, TValue>(this Dictionary<TKey, TValue> dictionary)
        {
            return dictionary.Keys
                .Select(key => new KeyValuePair<TKey, TValue>(key, dictionary[key]))
                .ToList();
        }

        /// <summary>
        /// A repeated key throws InvalidOperationException before Add is reached, so the result is
        /// never partly returned.
        /// </summary>
        public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue>(this IList<KeyValuePair<TKey, TValue>> list)
        {
            var result = new Dictionary<TKey, TValue>();

            foreach (var item in list)
            {
                if (result.ContainsKey(item.Key))
                    throw new InvalidOperationException();

                result.Add(item.Key, item.Value);
            }

            return result;
        }

        public static Dictionary<TKey, IList<TSource>> MakePairs<TKey, TSource>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector)
        {
            return source.MakePairs(keySelector, IdentityFunction<TSource>.Instance, null);
        }

        public static Dictionary<TKey, IList<TElement>> MakePairs<TSource, TKey, TElement>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector)
        {
            return source.MakePairs(keySelector, elementSelector, null);
        }

        /// <summary>
        /// A missing key gives default(TValue), such as null or 0, which cannot be told apart from
        /// a stored default value.
        /// </summary>
        public static TValue TryGetEx<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key)
        {
            dictionary.TryGetValue(key, out var myValue);
            return myValue;
        }

        /// <summary>
        /// For string keys a null or empty key returns false without adding. Any exception from
        /// Add, such as a duplicate key, is caught and reported as false, and the existing entry
        /// stays. The value itself is not checked, so a null value is added.
        /// </summary>
        public static bool TryAddIfNotNull<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, TKey key, TValue value)
        {
            if (typeof(TKey) == typeof(string))
            {
                var keyToString = (string)Convert.ChangeType(key, typeof(TKey));
                if (string.IsNullOrEmpty(keyToString))
                    return false;
            }

            try
            {
                dictionary.Add(key, value);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Each key maps to a list of elements in source order; e.g. items 1, 2, 3, 4 with key x %
        /// 2 give {1: [1, 3], 0: [2, 4]}. A null comparer means the default comparer.
        /// </summary>
        public static Dictionary<TKey, IList<TElement>> MakePairs<TSource, TKey, TElement>(this IEnumerable<TSource> source, Func<TSource, TKey> keySelector, Func<TSource, TElement> elementSelector,
            IEqualityComparer<TKey> comparer)
        {
            if (source == null)
                throw new ArgumentNullException(nameof(source));
            
            if (keySelector == null)
                throw new ArgumentNullException(nameof(keySelector));

            var result = new Dictionary<TKey, IList<TElement>>(comparer);

            foreach (var item in source)
            {
                var key = keySelector(item);
                var element = elementSelector(item);

                if (result.TryGetValue(key, out var list))
                {
                    list.Add(element);
                }
                else
                {
                    var newList = new List<TElement> { element };
                    result.Add(key, newList);
                }
            }

            return result;
        }

        internal class IdentityFunction<TElement>
        {
            /// <summary>
            /// Returns its argument unchanged, so MakePairs groups the source items themselves.
            /// </summary>
            public static Func<TElement, TElement> Instance => x => x;
        }

        public static IEnumerable<TValue> TryGetValue<TKey, TValue>(this Dictionary<TKey, TValue> dictionary, IEnumerable<TKey> keys)
        {
            var result = new List<TValue>();
            // Keys are deduplicated first, so each key contributes at most one value; missing keys
            // are skipped, and two keys that hold the same value still yield it twice.
            foreach (var key in keys.Distinct())
            {
                if (dictionary.TryGetValue(key, out var value))
                    result.Add(value);
            }
            return result;
        }

        public static void AddRange<TKey, TValue>(this IDictionary<TKey, TValue> source, IEnumerable<KeyValuePair<TKey, TValue>> collection)
        {
            // Add throws on a key that is already present or repeated in the collection; entries
            // added before that item remain.
            foreach (var item in collection)
            {
                source.Add(item.Key, item.Value);
            }
        }
    }
}
