/*
 * Answers membership queries against a collection built from a data source whose text value can
 * change. Each Contains call first refreshes the source under a lock. It rebuilds the collection
 * only when the source text differs from the cached text under the configured string comparison.
 * An unchanged source therefore costs one refresh and one compare.
 */
using System;
using System.Collections.Generic;

namespace xCore
{
    public class ConcurrentSelfUpdatingCollection<T>
    {
        private readonly IUpdatableCollectionDataSource<T> collectionSource;
        private readonly StringComparison stringComparison;
        private string cachedValue;
        private ICollection<T> valueCollection;
        private readonly object lockObject = new();

        public ConcurrentSelfUpdatingCollection(IUpdatableCollectionDataSource<T> collectionSource, StringComparison stringComparison)
        {
            this.collectionSource = collectionSource;
            this.stringComparison = stringComparison;
            // The cached text and collection are taken at construction, so the first Contains
            // compares against this snapshot.
            cachedValue = collectionSource.Value;
            valueCollection = collectionSource.ToCollection();
        }

        public bool Contains(T value)
        {
            CheckForUpdates();
            return valueCollection.Contains(value);
        }

        private void CheckForUpdates()
        {
            lock (lockObject)
            {
                collectionSource.UpdateSource();
                if (!collectionSource.Value.Equals(cachedValue, stringComparison))
                {
                    cachedValue = collectionSource.Value;
                    valueCollection = collectionSource.ToCollection();
                }

            }
        }

    }


}
