/*
 * In-process cache over the shared MemoryCache.Default that stores each value in a private
 * wrapper, so null values can be cached and a value of another type reads as a miss.
 */
using System;
using System.Runtime.Caching;

namespace RENLAVIK.Web.Common.Utils.Cache.Impl
{
    public class MemoryCacheProvider : ICacheProvider
    {
        public bool Exist(string key)
        {
            return _cache.Contains(key);
        }

        public bool TryGet<T>(string key, out T value)
        {
            // A key whose value was stored as another T fails the as cast and reads as a miss,
            // although Exist still reports the key.
            var item = _cache.Get(key) as MemoryCacheItem<T>;
            if (item == null)
            {
                value = default(T);
                return false;
            }
            value = item.Value;
            return true;
        }

        public T GetValueOrDefault<T>(string key, Func<T> itemFactory, CachePolicy policy = null)
        {
            var item = _cache.Get(key) as MemoryCacheItem<T>;
            if (item == null)
            {
                // Double-checked locking: the lock is on the static MemoryCache.Default and is
                // shared by every key and instance, so at most one factory runs at a time, and the
                // second check keeps a waiting caller from running it again for the same key.
                lock (_cache)
                {
                    item = _cache.Get(key) as MemoryCacheItem<T>;
                    if (item == null)
                    {
                        var value = itemFactory();
                        Set(key, value, policy);
                        return value;
                    }
                }
            }
            return item.Value;
        }

        public void Set<T>(string key, T item, CachePolicy policy = null)
        {
            var cacheItem = new MemoryCacheItem<T>
            {
                Value = item
            };
            var cachePolicy = new CacheItemPolicy();
            if (policy != null)
            {
                // Sliding expiry takes precedence; otherwise Expiration becomes an absolute time,
                // e.g. 10 minutes set at 12:00 expires at 12:10. No policy means no expiry.
                if (policy.SlidingExpiration != null)
                {
                    cachePolicy.SlidingExpiration = policy.SlidingExpiration.Value;
                }
                else if (policy.Expiration != null)
                {
                    cachePolicy.AbsoluteExpiration = DateTime.Now + policy.Expiration.Value;
                }
            }
            _cache.Set(key, cacheItem, cachePolicy);
        }

        public string ProviderName
        {
            get { return "Memory"; }
        }

        public void RemoveKey(string cacheKey)
        {
            _cache.Remove(cacheKey);
        }

        static readonly MemoryCache _cache = MemoryCache.Default;

        class MemoryCacheItem<T>
        {
            public T Value { get; set; }
        }
    }
}
