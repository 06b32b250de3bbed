namespace EditAnyString.Providers
{
    /// <summary>
    /// A cache of values by key; the host program provides it.
    /// </summary>
    public interface IEASCacheProvider
    {
        /// <summary>
        /// Gets the value cached under key, or null.
        /// </summary>
        object Get(string key);

        /// <summary>
        /// Caches value under key for duration seconds; -1 caches it with no expiry.
        /// </summary>
        void Set(string key, object value, int duration);

        void Remove(string key);

        void Clear();
    }
}
