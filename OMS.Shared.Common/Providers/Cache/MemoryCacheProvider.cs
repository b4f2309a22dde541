/*
 * Typed wrapper over a System.Runtime.Caching MemoryCache, created by each provider instance.
 * Entries use sliding expiration, one hour unless a time is passed, so each read pushes expiry
 * back. GetOrSet returns a present entry or runs the factory and stores its result. Get returns
 * default(T) for a missing key.
 */
using System;
using System.Runtime.Caching;

namespace OMS.Shared.Common.Providers.Cache
{
    public class MemoryCacheProvider<T> : ICacheProvider<T>
    {
        private readonly MemoryCache _cache;

        private readonly TimeSpan _defaultCacheTime = TimeSpan.FromHours(1);

        public MemoryCacheProvider()
        {
            _cache = new MemoryCache(nameof(T));
        }

        public T Set(string key, Func<T> action, TimeSpan? cacheTime = default(TimeSpan?))
        {
            var value = action();

            Set(key, value, cacheTime);

            return value;
        }

        public T Get(string key)
        {
            if (_cache.Contains(key))
            {
                return (T)_cache.Get(key);
            }

            return default(T);
        }

        public T GetOrSet(string key, Func<T> action, TimeSpan? cacheTime = default(TimeSpan?))
        {
            if (_cache.Contains(key))
            {
                return (T)_cache.Get(key);
            }

            return Set(key, action, cacheTime);
        }

        public void Set(string key, T value, TimeSpan? cacheTime = default(TimeSpan?))
        {
            // Null values are never stored, so a factory that returns null runs again on every
            // GetOrSet.
            if (value == null)
            {
                return;
            }

            _cache.Set(new CacheItem(key, value), new CacheItemPolicy { SlidingExpiration = cacheTime ?? _defaultCacheTime });
        }

        public void Clean(string key)
        {
            _cache.Remove(key);
        }

        public void Clean()
        {
            // Trim takes a percentage; 100 asks the cache to evict up to all of its entries.
            _cache.Trim(100);
        }
    }
}
