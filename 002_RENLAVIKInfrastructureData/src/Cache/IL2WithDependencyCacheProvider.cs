using System;
using System.Collections.Generic;
using TAP.Infrastructure.Caching;

namespace RENLAVIK.InfrastructureData.Cache
{
    /// <summary>
    /// Cache with versioned entries and cascading removal of dependents; Remove on one key also
    /// clears every key that depends on it.
    /// </summary>
    public interface IL2WithDependencyCacheProvider
    {
        /// <summary>
        /// Identifies the implementation in use.
        /// </summary>
        string ProviderName { get; }
        /// <summary>
        /// 检查指定key的值是否是缓存中存在
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        bool Exist(string key);

        /// <summary>
        /// 写入key的值，存在的话覆盖
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="item"></param>
        /// <param name="version">版本号</param>
        /// <param name="dependencies">依赖的key</param>
        /// <param name="policy"></param>
        void Set<T>(string key, T item,string version, IEnumerable<string> dependencies, CachePolicy policy = null);

        /// <summary>
        /// 取指定key的值，或使用defalutFactory获取
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="itemFactory"></param>
        /// <param name="versionFactory"></param>
        /// <param name="dependenciesFactory"></param>
        /// <param name="policy"></param>
        /// <returns></returns>
        T GetValueOrDefault<T>(string key, Func<T> itemFactory, Func<T, string> versionFactory, Func<T, IEnumerable<string>> dependenciesFactory, CachePolicy policy = null);

         /// <summary>
        /// 取指定key的值，或使用defalutFactory获取
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="itemFactory"></param>
        /// <param name="versionFactory"></param>
        /// <param name="dependenciesFactory"></param>
        /// <param name="policy"></param>
        /// <returns></returns>
        Tuple<T,string> GetValueOrDefault2<T>(string key, Func<T> itemFactory, Func<T, string> versionFactory, Func<T, IEnumerable<string>> dependenciesFactory, CachePolicy policy = null);
        
        /// <summary>
        /// 移除指定的key，及级联删除依赖此key的所有key
        /// </summary>
        /// <param name="key"></param>
        void RemoveKey(string key);
    }
}
