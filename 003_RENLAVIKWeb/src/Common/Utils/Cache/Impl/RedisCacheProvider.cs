/*
 * Redis-backed cache that serializes values with the DataContract serializer and blocks on every
 * call. Plain entries are Redis strings with an optional TTL. Sliding entries are hashes that hold
 * the value and their TTL in seconds, and a Lua script reads both kinds and renews a sliding
 * entry's TTL on each read. One static connection multiplexer serves all instances; on a
 * RedisConnectionException, InvokeFunc replaces it and retries the call once.
 */
using System;
using System.Configuration;
using StackExchange.Redis;
using RENLAVIK.Web.Common.Utils.Serializer;
using TAP.Utility.Logger;

namespace RENLAVIK.Web.Common.Utils.Cache.Impl
{
    public class RedisCacheProvider : ICacheProvider
    {
        /// <summary>
        /// One connection is shared across all instances and created lazily. An unreachable server
        /// surfaces as RemoteCacheUnableToConnectException, and the next call tries again (the
        /// Lazy keeps no exception).
        /// </summary>
        static Lazy<ConnectionMultiplexer> _redis = new Lazy<ConnectionMultiplexer>(() =>
               {
                   try
                   {
                       return CreateConnectionMultiplexer();
                   }
                   catch (RedisConnectionException redisConnectionException)
                   {
                       // Only UnableToConnect failures are translated; other connection failures
                       // are rethrown as they are.
                       if (redisConnectionException.FailureType == ConnectionFailureType.UnableToConnect)
                       {
                           throw new RemoteCacheUnableToConnectException(redisConnectionException);
                       }
                       throw;
                   }
               }, System.Threading.LazyThreadSafetyMode.PublicationOnly);

        private IObjectSerializer _serializer;

        /// <summary>
        /// If the key is a hash with a value field, the script resets its TTL to the stored
        /// slidingExpiration seconds and returns the value; otherwise it returns a plain GET, which
        /// is nil for a missing key.
        /// </summary>
        private const string tryGetAndResetSlidingExpirationScript =
@"if redis.call('type', @key)['ok'] == 'hash' and redis.call('hexists', @key, 'value')==1 then if redis.call('hexists',@key,'slidingExpiration')==1 then local se=redis.call('hget',@key,'slidingExpiration'); redis.call('expire', @key, se); end return redis.call('hget', @key,'value'); else return redis.call('get', @key); end";

        public RedisCacheProvider()
        {
            _serializer = new Serializer.Impl.DataContractObjectSerializer();
        }

        private static ConnectionMultiplexer CreateConnectionMultiplexer()
        {
            string connectionString = ConfigurationManager.AppSettings.Get("Redis.ConnectionString");
            // With no setting, the connection goes to localhost; CacheProviderFactory picks this
            // provider only when the setting exists.
            if (connectionString == null) connectionString = "localhost";

            var connection= ConnectionMultiplexer.Connect(connectionString);
            // Lets StackExchange.Redis complete async results out of order; every call here waits
            // on its own task.
            connection.PreserveAsyncOrder = false;
            return connection;
        }

        public string ProviderName
        {
            get { return "Redis"; }
        }

        public bool Exist(string key)
        {
            return InvokeFunc(() =>
            {
                var db = _redis.Value.GetDatabase();
                return db.KeyExists(key);
            });
        }

        public bool TryGet<T>(string key, out T value)
        {
            var result = InvokeFunc(() =>
            {
                var db = _redis.Value.GetDatabase();
                var script = LuaScript.Prepare(tryGetAndResetSlidingExpirationScript);
                // The anonymous object supplies the @key parameter of the prepared script.
                var task = db.ScriptEvaluateAsync(script, new { key });
                task.Wait();
                return task.Result;
            });
            // A nil result, from a missing or expired key, is a miss; otherwise the bytes are
            // deserialized as T, which must match the T that Set used.
            if (!result.IsNull)
            {
                value = _serializer.DeserializeObject<T>((byte[])result);
                return true;
            }
            value = default(T);
            return false;
        }

        public T GetValueOrDefault<T>(string key, Func<T> itemFactory, CachePolicy policy = null)
        {
            // There is no lock: concurrent misses on one key may each run the factory and each
            // call Set, and the last write wins. TryGet and Set run their own InvokeFunc inside
            // this one.
            return InvokeFunc(() =>
            {
                T value;
                if (TryGet(key, out value))
                    return value;
                value = itemFactory();
                Set(key, value, policy);

                return value;
            });

        }

        public void Set<T>(string key, T item, CachePolicy policy = null)
        {
             InvokeAction(() =>
             {
                 var db = _redis.Value.GetDatabase();
                 byte[] serializedValue = _serializer.SerializeObject(item);
                 TimeSpan? expiration = null;
                 TimeSpan? slidingExpiration = null;
                 if (policy != null)
                 {
                     expiration = policy.Expiration;
                     slidingExpiration = policy.SlidingExpiration;
                 }
                 // Sliding entries are stored as a hash with the TTL in whole seconds (rounded up, as
                 // EXPIRE takes no fraction). The old key is
                 // deleted first so a prior string value cannot break HSET, and all three steps
                 // run in one transaction.
                 if (slidingExpiration != null)
                 {
                     var transaction = db.CreateTransaction();
                     transaction.KeyDeleteAsync(key);
                     transaction.HashSetAsync(key, new[]
                     {
                         new HashEntry("value",serializedValue),
                         new HashEntry("slidingExpiration",(long)Math.Ceiling(slidingExpiration.Value.TotalSeconds))
                     });
                     // KeyExpire takes the TimeSpan directly, while the hash holds the rounded-up
                     // seconds that the script reapplies, e.g. 90.5 s is stored as 91.
                     transaction.KeyExpireAsync(key, slidingExpiration);
                     var task = transaction.ExecuteAsync();
                     task.Wait();
                 }
                 else
                 {
                     // Without sliding expiry, the value is a plain string with Expiration as its
                     // TTL, or none when null; SET also replaces an earlier hash under the key.
                     var task = db.StringSetAsync(key, serializedValue, expiration);
                     task.Wait();
                 }
             });
        }

        public void RemoveKey(string key)
        {
            InvokeAction(() =>
            {
                var db = _redis.Value.GetDatabase();
                db.KeyDelete(key);
            });
        }

        /// <summary>
        /// Adapts an action to InvokeFunc so it gets the same reconnect-and-retry handling.
        /// </summary>
        private void InvokeAction(Action action)
        {
            InvokeFunc<int>(() =>
                                {
                                    action();
                                    return 0;
                                });
        }

        /// <summary>
        /// Runs the call once; on a RedisConnectionException it swaps in a fresh lazy connection
        /// built the same way, with logging, and runs the call again, letting a second failure
        /// reach the caller.
        /// </summary>
        private T InvokeFunc<T>(Func<T> func)
        {
            T result;
            try
            {
                result = func();
            }
            catch (RedisConnectionException)
            {
                LoggerManager.Info("redis连接错误，尝试重新创建连接...");
                // The new Lazy is installed before func runs again, so the retry's _redis.Value
                // opens a new connection.
                _redis = new Lazy<ConnectionMultiplexer>(() =>
                                                             {
                                                                 try
                                                                 {
                                                                     var connection = CreateConnectionMultiplexer();
                                                                     LoggerManager.Info("尝试重新创建连接成功。");
                                                                     return connection;
                                                                 }
                                                                 catch (RedisConnectionException redisConnectionException)
                                                                 {
                                                                     LoggerManager.Info("尝试重新创建连接失败。");
                                                                     if (redisConnectionException.FailureType ==
                                                                         ConnectionFailureType.UnableToConnect)
                                                                     {
                                                                         throw new RemoteCacheUnableToConnectException(
                                                                             redisConnectionException);
                                                                     }
                                                                     throw;
                                                                 }
                                                             }, System.Threading.LazyThreadSafetyMode.PublicationOnly);
                result = func();
            }
            return result;
        }
    }

    /// <summary>
    /// Raised in place of a RedisConnectionException whose failure type is UnableToConnect, which
    /// it keeps as the inner exception.
    /// </summary>
    public class RemoteCacheUnableToConnectException : Exception
    {
        public RemoteCacheUnableToConnectException(Exception innerException)
            : base("此时无法连接到缓存服务器，请稍后重试", innerException)
        {
        }
    }

    public class RemoteCacheNoAvailableConnectionException : Exception
    {
        public RemoteCacheNoAvailableConnectionException(Exception innerException)
            : base("此时无法连接到缓存服务器，请稍后重试", innerException)
        {

        }
    }
}
