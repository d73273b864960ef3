/*
 * Keeps cached values in the process-wide MemoryCache.Default, with helper entries stored beside
 * them. A version string sits under the key plus "-version", and a key that others depend on has a
 * list of its dependents under the key plus "-dependencies". GetValueOrDefault2 returns the cached
 * item with its version, or builds both and stores them through Set. Set writes the item, adds the
 * key to the dependents lists and writes the version. RemoveKey walks those lists to drop
 * dependents.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Caching;
using TAP.Infrastructure.Caching;

namespace RENLAVIK.InfrastructureData.Cache
{
    public class MemoryCacheProvider : IL2WithDependencyCacheProvider
    {
        #region Static Fields

        /// <summary>
        /// Shared by all instances, so every provider sees the same entries and locks on the same
        /// object.
        /// </summary>
        private static readonly MemoryCache _cache = MemoryCache.Default;

        #endregion

        #region Properties

        public string ProviderName
        {
            get
            {
                return "Memory";
            }
        }

        #endregion

        #region Methods

        public bool Exist(string key)
        {
            return _cache.Contains(key);
        }

        public T GetValueOrDefault<T>(string key, Func<T> itemFactory, Func<T, string> versionFactory, Func<T, IEnumerable<string>> dependenciesFactory, CachePolicy policy = null)
        {
            return GetValueOrDefault2(key, itemFactory, versionFactory, dependenciesFactory, policy).Item1;
        }

        public Tuple<T, string> GetValueOrDefault2<T>(string key, Func<T> itemFactory, Func<T, string> versionFactory, Func<T, IEnumerable<string>> dependenciesFactory, CachePolicy policy = null)
        {
            object item = _cache.Get(key);

            // The key is checked again inside the lock, so callers racing on the same missing key
            // build the value only once.
            if (item == null)
            {
                lock (_cache)
                {
                    item = _cache.Get(key);

                    // A factory that returns null stores nothing, so it is rebuilt on every call.
                    if (item == null)
                    {
                        T defaultValue = itemFactory();
                        // Without a version factory, the key itself serves as the version.
                        var version = versionFactory != null ? versionFactory(defaultValue) : key;
                        var dependencies = dependenciesFactory != null ? dependenciesFactory(defaultValue) : null;
                        Set(key, defaultValue, version, dependencies, policy);

                        return new Tuple<T, string>(defaultValue, version);
                    }
                }
            }

            // The version is read as a separate entry and comes back null when it is absent.
            object v = _cache.Get(GetVersionKey(key));

            // The stored object must be of type T, or the cast throws.
            return new Tuple<T, string>((T)item, v == null ? null : v.ToString());
        }

        /// <summary>
        /// 从cache里删除特定的key
        /// </summary>
        /// <param name="key"></param>
        public void RemoveKey(string key)
        {
            // Removes the entry and every entry that depends on it, following the lists of
            // dependents further down; a list is taken out before it is followed, so cycles end.
            _cache.Remove(key);
            // Remove returns the list that was stored, so the list is taken out and read in one
            // step.
            object depenedencies = _cache.Remove(GetDependencyKey(key));
            if (depenedencies != null)
            {
                var multiKeys = depenedencies as IEnumerable<string>;

                if (multiKeys != null && multiKeys.Any())
                {
                    foreach (string multiKey in multiKeys)
                    {
                        RemoveKey(multiKey);
                    }
                }
            }
        }

        public void Set<T>(string key, T item, string version, IEnumerable<string> dependencies, CachePolicy policy = null)
        {
            var cacheItemPolicy = new CacheItemPolicy();

            if (policy != null)
            {
                // Sliding expiration wins when both are set. Otherwise Expiration is added to the
                // current local time, so a 10-minute Expiration ends the entry 10 minutes after
                // Set. Without a policy, the entry does not expire on a timer.
                if (policy.SlidingExpiration != null)
                {
                    cacheItemPolicy.SlidingExpiration = policy.SlidingExpiration.Value;
                }
                else if (policy.Expiration != null)
                {
                    cacheItemPolicy.AbsoluteExpiration = DateTime.Now + policy.Expiration.Value;
                }
            }

            // MemoryCache refuses null, so a null item only removes what the key held.
            if (item == null)
            {
                _cache.Remove(key);
            }
            else
            {
                _cache.Set(key, item, cacheItemPolicy);
            }

            // The key joins the list of dependents of each key it depends on, as the Redis
            // provider does; the version entry shares the item's policy.
            if (dependencies != null && dependencies.Any())
            {
                lock (_cache)
                {
                    foreach (var dependency in dependencies)
                    {
                        // Union keeps each dependent once, so setting the same key twice adds no
                        // duplicate.
                        var dependents = _cache.Get(GetDependencyKey(dependency)) as IEnumerable<string> ?? new string[0];
                        // The dependents list gets a default policy, so it has no expiration of
                        // its own.
                        _cache.Set(GetDependencyKey(dependency), dependents.Union(new[] { key }).ToList(), new CacheItemPolicy());
                    }
                }
            }

            if (version != null)
            {
                _cache.Set(GetVersionKey(key), version ?? "", cacheItemPolicy);
            }
        }

        private string GetDependencyKey(string key)
        {
            return key + "-dependencies";
        }

        private string GetVersionKey(string key)
        {
            return key + "-version";
        }

        #endregion
    }
}
