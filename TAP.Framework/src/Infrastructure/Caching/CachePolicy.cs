using System;

namespace TAP.Infrastructure.Caching
{
    /// <summary>
    /// How long a cached entry lives: a sliding expiration renewed on each read, or a fixed one
    /// from when it was stored.
    /// </summary>
    public class CachePolicy
    {
        public TimeSpan? Expiration { get; set; }

        public TimeSpan? SlidingExpiration { get; set; }
    }

    /// <summary>The remote cache server cannot be reached.</summary>
    public class RemoteCacheUnableToConnectException : Exception
    {
        public RemoteCacheUnableToConnectException(Exception innerException)
            : base("The remote cache cannot be reached.", innerException)
        {
        }
    }

    /// <summary>No connection to the remote cache server can be made.</summary>
    public class RemoteCacheNoAvailableConnectionException : Exception
    {
        public RemoteCacheNoAvailableConnectionException(Exception innerException)
            : base("No connection to the remote cache is available.", innerException)
        {
        }
    }
}
