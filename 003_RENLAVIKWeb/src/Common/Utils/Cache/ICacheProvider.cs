/*
 * Common contract for the memory and Redis caches; GetValueOrDefault returns the cached value, or
 * stores and returns the factory's result.
 */
using System;
using System.Runtime.Caching;

namespace RENLAVIK.Web.Common.Utils.Cache
{
    public interface ICacheProvider
    {
        string ProviderName { get; }
        bool Exist(string key);
        T GetValueOrDefault<T>(string key, Func<T> itemFactory, CachePolicy policy = null);
        void RemoveKey(string key);
        void Set<T>(string key, T item, CachePolicy policy = null);
        bool TryGet<T>(string key, out T value);
    }
}
