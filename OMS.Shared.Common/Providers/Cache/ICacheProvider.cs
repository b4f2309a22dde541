/*
 * Contract for a typed cache keyed by string with an optional lifetime per entry. Values come
 * either directly or from a factory, and Clean takes either one key or none.
 */
namespace OMS.Shared.Common.Providers.Cache;

public interface ICacheProvider<T>
{
    void Set(string key, T value, TimeSpan? cacheTime = null);

    T Set(string key, Func<T> action, TimeSpan? cacheTime = null);

    T Get(string key);

    T GetOrSet(string key, Func<T> action, TimeSpan? cacheTime = null);

    void Clean(string key);

    void Clean();
}
