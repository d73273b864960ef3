/*
 * Cache provider that stores nothing: lookups always miss, writes and removals are ignored, and
 * GetValueOrDefault builds the value afresh on each call. Selecting it turns caching off without
 * changing callers.
 */
using System;
using RENLAVIK.Web.Common.Utils.Cache;

namespace RENLAVIK.Web.Utils.Cache.Impl
{
    /// <summary>
    /// 空提供者
    /// </summary>
    public class NullCacheProvider : ICacheProvider
    {
        #region ICacheProvider 成员

        /// <summary>
        /// 提供程序名称
        /// </summary>
        public string ProviderName
        {
            get { return "NullCacheProvider"; }
        }

        /// <summary>
        /// 获取指定key的对象是否存在
        /// </summary>
        public bool Exist( string key )
        {
            return false;
        }

        /// <summary>
        /// 获取指定的对象，如果不存在则返回指定的默认值
        /// </summary>
        public T GetValueOrDefault<T>( string key, Func<T> itemFactory, CachePolicy policy = null )
        {
            // The factory runs on every call because the result is never kept; with no factory the
            // caller gets default(T), such as null for reference types or 0 for int.
            if ( itemFactory != null )
                return itemFactory();
            return default(T);
        }

        /// <summary>
        /// 删除名称为key的缓存项
        /// </summary>
        public void RemoveKey( string key )
        {

        }

        /// <summary>
        /// 设置指定的对象
        /// </summary>
        public void Set<T>( string key, T item, CachePolicy policy = null )
        {
        }

        /// <summary>
        /// 尝试获取一个已存在的缓存项
        /// </summary>
        public bool TryGet<T>( string key, out T value )
        {
            // Always a miss, so callers take their own load path.
            value = default(T);
            return false;
        }

        #endregion
    }
}
