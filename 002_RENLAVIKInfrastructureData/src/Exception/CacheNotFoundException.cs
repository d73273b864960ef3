/*
 * Exception for a cache key that has no stored data. It keeps the key it was given and builds its
 * message from that key each time Message is read.
 */
using System;

namespace RENLAVIK.InfrastructureData.Exception
{
    /// <summary>
    /// 未能在缓存服务上找到数据异常
    /// </summary>
    public class CacheNotFoundException : System.Exception
    {
        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="caheKey">缓存的Key</param>
        public CacheNotFoundException(string caheKey)
        {
            this.CaheKey = caheKey;
        }
        /// <summary>
        /// 缓存的Key
        /// </summary>
        public string CaheKey { get; private set; }
        /// <summary>
        /// 重载获取异常消息的属性
        /// </summary>
        public override string Message
        {
            get
            {
                // Message is computed on every read from CaheKey, so the base class message is
                // never used.
                return string.Format("未能找到对应键的缓存数据。Key：{0}", this.CaheKey);
            }
        }
    }
}
