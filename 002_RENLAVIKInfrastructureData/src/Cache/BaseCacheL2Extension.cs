/*
 * Reads a value through the L2 cache provider and builds it with the given factory on a miss. Each
 * build stamps a fresh GUID as the value's version and asks CacheKeyRelationRegister which keys
 * the new entry depends on.
 */
using System;
using System.Collections.Generic;
using TAP.Infrastructure.Caching;

namespace RENLAVIK.InfrastructureData.Cache
{
    public static class BaseCacheL2Extension
    {
        public static T GetValueOrDefaultCacheL2<T>(this IL2WithDependencyCacheProvider cacheProvider, string key, Func<T> deafultFunc, CachePolicy policy = null)
        {
            return cacheProvider.GetValueOrDefault(key, deafultFunc, item => Guid.NewGuid().ToString(), item => CacheKeyRelationRegister.GetDependentingKeys(key, item), policy);
        }

        public static string GetCacheVersionOrDefaultCacheL2<T>(this IL2WithDependencyCacheProvider cacheProvider, string key, Func<T> deafultFunc, CachePolicy policy = null)
        {
            // Item2 is the stored version on a hit, or the newly made GUID on a miss.
            return cacheProvider.GetValueOrDefault2(key, deafultFunc, item => Guid.NewGuid().ToString(), item => CacheKeyRelationRegister.GetDependentingKeys(key, item), policy).Item2;
        }
    }
}
