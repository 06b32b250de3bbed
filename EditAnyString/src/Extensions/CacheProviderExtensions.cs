using System;
using EditAnyString.Providers;

namespace EditAnyString.Extensions
{
    public static class CacheProviderExtensions
    {
        /// <summary>
        /// Returns the value cached under key; else runs loader, caches its result for duration
        /// seconds (-1: no expiry) and returns it.
        /// </summary>
        public static T Get<T>(this IEASCacheProvider cacheProvider, string key, int duration, Func<T> loader)
        {
            object cached = cacheProvider.Get(key);
            if (cached is T)
            {
                return (T)cached;
            }
            T value = loader();
            cacheProvider.Set(key, value, duration);
            return value;
        }
    }
}
