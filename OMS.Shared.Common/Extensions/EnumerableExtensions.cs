using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace OMS.Shared.Common.Extensions
{
    public static class EnumerableExtensions
    {
        /// <summary>
        /// The values of the collection without its nulls.
        /// </summary>
        public static IEnumerable<T> FilterNull<T>(this IEnumerable<T?> collection) where T : struct
        {
            return collection.Where(x => x.HasValue).Select(x => x.Value);
        }

        /// <summary>
        /// The items of the collection without its nulls.
        /// </summary>
        public static IEnumerable<T> FilterNull<T>(this IEnumerable<T> collection) where T : class
        {
            return collection.Where(x => x != null);
        }

        /// <summary>
        /// The items the selector makes of the collection, without the nulls it gives.
        /// </summary>
        public static IEnumerable<TResult> FilterNull<TSource, TResult>(this IEnumerable<TSource> collection, Func<TSource, TResult> selector) where TResult : class
        {
            return collection.Select(selector).Where(x => x != null);
        }

        /// <summary>
        /// The ids of the collection (its nulls left out) as keys of eight bytes each.
        /// </summary>
        public static IList<byte[]> ToByteArrayCollection(this IEnumerable<long?> ids)
        {
            return ids.Where(x => x.HasValue).Select(x => BitConverter.GetBytes(x.Value)).ToList();
        }

        /// <summary>
        /// True when the text is neither null nor empty.
        /// </summary>
        public static bool IsNotNullOrEmpty(this string value) => !string.IsNullOrEmpty(value);

        /// <summary>
        /// Extracts hasValue ones with values and skipping null ones
        /// </summary>
        public static IEnumerable<TValue> NotEmpty<TModel, TValue>(this IEnumerable<TModel> collection, Func<TModel, TValue?> predicate) where TValue : struct
        {
            // Because this is an iterator, the null check only runs when enumeration starts, not
            // at the call.
            if (collection == null)
            {
                throw new ArgumentNullException(nameof(collection));
            }
            foreach (var item in collection)
            {
                var value = predicate(item);
                if (value.HasValue)
                    yield return value.Value;
            }
        }

        /// <summary>
        /// Extracts hasValue ones with values and skipping null ones
        /// </summary>
        public static List<TValue> NotEmptyList<TModel, TValue>(this IEnumerable<TModel> collection, Func<TModel, TValue?> predicate) where TValue : struct
        {
            // A null collection gives null here instead of an exception.
            return collection?.NotEmpty(predicate).ToList();
        }

        /// <summary>
        /// Extracts hasValue ones with values and skipping null ones
        /// </summary>
        public static List<TValue> NotEmptyUniqueList<TModel, TValue>(this IEnumerable<TModel> collection, Func<TModel, TValue?> predicate) where TValue : struct
        {
            return collection?.NotEmpty(predicate).Distinct().ToList();
        }

        /// <summary>
        /// Extracts hasValue ones with values and skipping null ones
        /// </summary>
        public static TValue[] NotEmptyUniqueArray<TModel, TValue>(this IEnumerable<TModel> collection, Func<TModel, TValue?> predicate) where TValue : struct
        {
            return collection?.NotEmpty(predicate).Distinct().ToArray();
        }


        /// <summary>
        /// Compare 2 collection with each other
        /// and proof that elements are the same
        /// </summary>
        public static bool ContentEqual<T>(this IEnumerable<T> sourceCollection, IEnumerable<T> targetCollection)
        {
            // Count() runs over both sequences before the loop, so each one is enumerated more
            // than once.
            if (sourceCollection == null || targetCollection == null || sourceCollection.Count() != targetCollection.Count())
                return false;

            foreach (var source in sourceCollection)
            {
                // Checks that every source item occurs in the target as often as in the source.
                if (targetCollection.Count(x => EqualityComparer<T>.Default.Equals(x, source))
                    != sourceCollection.Count(x => EqualityComparer<T>.Default.Equals(x, source)))
                    return false;
            }

            return true;
        }


        /// <summary>
        /// Performs left semi join - get entities from the first collection that have matches in the second one.
        /// Each entity of the first collection is returned at most once.
        /// </summary>
        /// <typeparam name="TSource">Left (first) collection entities type</typeparam>
        /// <typeparam name="TTarget">Right (second) collection entities type</typeparam>
        /// <param name="sourceCollection">Left (first) collection entities</param>
        /// <param name="targetCollection">Right (second) collection entities</param>
        /// <param name="equalPredicate">Predicate to compare entities between collections</param>
        /// <returns>left found entities</returns>
        public static IEnumerable<TSource> WhereInBy<TSource, TTarget>(
            this IEnumerable<TSource> sourceCollection,
            IEnumerable<TTarget> targetCollection,
            Func<TSource, TTarget, bool> equalPredicate
        )
        {
            foreach (var source in sourceCollection)
            {
                // The target is enumerated again for each source item, so it should be a
                // collection that can be read many times.
                foreach (var target in targetCollection)
                {
                    if (equalPredicate(source, target))
                    {
                        yield return source;
                        break;
                    }
                }
            }
        }
        
        /// <summary>
        /// Performs left anti-semi join - skips all values from the first collection that matches with the second one.
        /// </summary>
        /// <typeparam name="TSource">Left (first) collection entities type</typeparam>
        /// <typeparam name="TTarget">Right (second) collection entities type</typeparam>
        /// <param name="sourceCollection">Left (first) collection entities</param>
        /// <param name="targetCollection">Right (second) collection entities</param>
        /// <param name="equalPredicate">Predicate to compare entities between collections</param>
        /// <returns>left unique only entities from source collection</returns>
        public static IEnumerable<TSource> WhereNotInBy<TSource, TTarget>(
            this IEnumerable<TSource> sourceCollection,
            IEnumerable<TTarget> targetCollection,
            Func<TSource, TTarget, bool> equalPredicate
        )
        {
            foreach (var source in sourceCollection)
            {
                var notFound = false;
                foreach (var target in targetCollection)
                {
                    if (equalPredicate(source, target))
                    {
                        // Despite the name, this flag is true when a match was found; the source
                        // item is returned only when it stays false.
                        notFound = true;
                        break;
                    }
                }

                if (!notFound)
                    yield return source;
            }
        }

        public static TSource FirstOrDefaultEx<TSource>(
            this IEnumerable<TSource> source,
            Func<TSource, bool> predicate
        )
        {
            var allResults = source.ToList();
            var filteredResults = allResults.Where(predicate).ToList();

            // When nothing matches, the first element of the whole sequence is returned instead of
            // default, so the result can fail the predicate.
            return filteredResults.Any() ? filteredResults.First() : allResults.FirstOrDefault();
        }

        /// <summary>
        /// True when the sequence is null or every element matches (so also when it is empty).
        /// </summary>
        public static bool NullOrAll<TSource>(this IEnumerable<TSource> source, Func<TSource, bool> predicate)
        {
            return source == null || source.All(predicate);
        }
    }
}
