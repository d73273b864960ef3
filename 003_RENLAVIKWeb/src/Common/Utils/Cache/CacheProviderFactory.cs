/*
 * Picks a cache provider: Redis whenever the Redis.ConnectionString setting exists, even if it is
 * empty; otherwise the one named by the CacheProviderName setting, defaulting to the memory
 * provider.
 */
using System.Configuration;
using RENLAVIK.Web.Common.Utils.Cache.Impl;
using RENLAVIK.Web.Utils.Cache.Impl;

namespace RENLAVIK.Web.Common.Utils.Cache
{
    static class CacheProviderFactory
    {
        public static ICacheProvider GetProvider()
        {
            if (ConfigurationManager.AppSettings.Get("Redis.ConnectionString") != null)
            {
                return new RedisCacheProvider();
            }
            return GetLocalProvider();
        }

        public static ICacheProvider GetLocalProvider()
        {
            string localCacheProviderName = ConfigurationManager.AppSettings["CacheProviderName"] ?? "MemoryCacheprovider";
            // The name match ignores case, and any other name yields NullCacheProvider; every call
            // returns a new instance.
            if (localCacheProviderName.ToLower() == "memorycacheprovider")
            {
                return new MemoryCacheProvider();
            }
            return new NullCacheProvider();
        }
    }
}
