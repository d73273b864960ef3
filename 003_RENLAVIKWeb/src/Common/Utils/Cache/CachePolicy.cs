/*
 * Cache entry expiry: both null means none, and sliding wins over absolute.
 */
using System;

namespace RENLAVIK.Web.Common.Utils.Cache
{
    public class CachePolicy
    {
        public TimeSpan? Expiration { get; set; }
        public TimeSpan? SlidingExpiration { get; set; }
    }
}
