/*
 * Implements the cache provider contract without storing anything. Every read builds the value
 * anew, and every write or removal is ignored.
 */
using System;
using System.Collections.Generic;
using TAP.Infrastructure.Caching;

namespace RENLAVIK.InfrastructureData.Cache
{
    public class NullCacheProvider : IL2WithDependencyCacheProvider
    {
        #region Properties

        public string ProviderName
        {
            get
            {
                return "NullCacheProvider";
            }
        }

        #endregion

        #region Methods

        public bool Exist(string key)
        {
            // Nothing is kept, so no key is ever present.
            return false;
        }

        public T GetValueOrDefault<T>(string key, Func<T> itemFactory, Func<T, string> versionFactory, Func<T, IEnumerable<string>> dependenciesFactory, CachePolicy policy = null)
        {
            return GetValueOrDefault2(key, itemFactory, versionFactory, dependenciesFactory, policy).Item1;
        }

        public Tuple<T, string> GetValueOrDefault2<T>(string key, Func<T> itemFactory, Func<T, string> versionFactory, Func<T, IEnumerable<string>> dependenciesFactory, CachePolicy policy = null)
        {
            // A null item factory yields default(T), such as null or 0.
            T item = itemFactory != null ? itemFactory() : default(T);

            // The version falls back to the key, as in the memory provider; dependencies and
            // policy are not used.
            return new Tuple<T, string>(item, versionFactory != null ? versionFactory(item) : key);
        }

        public void RemoveKey(string key)
        {
        }

        public void Set<T>(string key, T item, string version, IEnumerable<string> dependencies, CachePolicy policy = null)
        {
        }

        #endregion
    }
}
