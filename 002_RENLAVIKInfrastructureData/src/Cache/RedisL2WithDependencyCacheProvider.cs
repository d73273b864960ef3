/*
 * Implements a two-level cache. Redis holds each entry as a hash with value and version fields and
 * an optional slidingExpiration field, while the process-wide MemoryCache.Default keeps
 * deserialized objects tagged with the version they were read or written at. A read first fetches
 * only the version from Redis and returns the local object when its version matches, so the
 * serialized value is transferred only when it changed or is absent locally. On a miss, the
 * caller's factories build the value, version and dependency keys, which SetCacheAsync writes in
 * one transaction, recording each dependency as a Redis list under "<key>/#dependencies" that the
 * cascade script walks on removal. Every public operation runs through InvokeFunc, which on a
 * RedisConnectionException replaces the multiplexer and retries once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TAP.Infrastructure.Serialization;
using StackExchange.Redis;
using System.Runtime.Caching;
using TAP.Infrastructure.Redis;
using TAP.Utility.Logger;
using TAP.Infrastructure.Caching;

namespace RENLAVIK.InfrastructureData.Cache
{
    public class RedisL2WithDependencyCacheProvider : IL2WithDependencyCacheProvider
    {
        /// <summary>
        /// 原子取值脚本，如果hash中有slidingExpiration，则取之并重置缓存key的有效期
        /// </summary>
        private const string TRY_GET_AND_RESET_SLIDING_EXPIRATION_SCRIPT = @"if redis.call('type', @key)['ok'] == 'hash' and redis.call('hexists', @key, 'value')==1 and redis.call('hexists',@key,'slidingExpiration')==1 then local se=redis.call('hget',@key,'slidingExpiration'); redis.call('expire', @key, se); redis.call('expire', @key..'/#dependencies', se); return redis.call('hgetall', @key); else return redis.call('hgetall', @key); end";

        /// <summary>
        /// 原子删除脚本，级联删除key，以及所有依赖于此key的key
        /// </summary>
        private const string CASCADE_REMOVE_KEYS_SCRIPT = @"local depKeys={};
                                                                table.insert(depKeys,@key);
                                                                local i=1;
                                                                while true do
                                                                local curKey=depKeys[i];
                                                                local curDepKeys=curKey..'/#dependencies';
                                                                redis.call('del',curKey)
                                                                if redis.call('type',curDepKeys)['ok'] == 'list' then
                                                                    local curDeps=redis.call('lrange',curDepKeys,0,-1);
                                                                    for j=1,table.getn(curDeps) do table.insert(depKeys,curDeps[j]) end;
                                                                    redis.call('del',curDepKeys)
                                                                end
                                                                i=i+1;
                                                                if i==table.getn(depKeys)+1 then break end;
                                                                end";

        private readonly IObjectSerializer _serializer;
        private readonly IRedisConnectionMultiplexerFactory _connFactory;

        /// <summary>
        /// Created lazily by the Redis property and replaced by InvokeFunc after a connection
        /// failure. Callers reach it only through Redis, so a replacement is picked up on their
        /// next access.
        /// </summary>
        private ConnectionMultiplexer _redis;
        private ConnectionMultiplexer Redis
        {
            get
            {
                if (_redis == null)
                {
                    try
                    {
                        _redis = _connFactory.GetConnectionMultiplexer();
                    }
                    catch(RedisConnectionException ex)
                    {
                        // The failed assignment leaves _redis null, so the next access through
                        // Redis tries to connect again.
                        throw new RemoteCacheUnableToConnectException(ex);
                    }
                }
                return _redis;
            }
        }

        /// <summary>
        /// MemoryCache.Default is the process-wide instance, so these keys share a namespace with
        /// any other code that uses it. Entries are set through the indexer with no expiry policy
        /// and are returned only while their version equals the one held in Redis.
        /// </summary>
        private readonly MemoryCache localCache =MemoryCache.Default;
       

        public RedisL2WithDependencyCacheProvider(IObjectSerializer serializer, IRedisConnectionMultiplexerFactory connFactory)
        {
            
            _serializer = serializer;
            _connFactory = connFactory;
           
        }

        /// <summary>
        /// 检查指定key的值是否是缓存中存在
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public bool Exist(string key)
        {
            // Only Redis is asked; the local copy is not consulted, so a key whose Redis TTL has
            // lapsed reports false even if a local object remains.
            return InvokeFunc(() => Redis.GetDatabase().KeyExists(key));
        }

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
        public T GetValueOrDefault<T>(string key, Func<T> itemFactory, Func<T, string> versionFactory, Func<T, IEnumerable<string>> dependenciesFactory, CachePolicy policy = null)
        {
            // Same lookup as GetValueOrDefault2, with the version dropped.
            return GetValueOrDefault2(key, itemFactory, versionFactory, dependenciesFactory, policy).Item1;
        }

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
        public Tuple<T,string> GetValueOrDefault2<T>(string key, Func<T> itemFactory, Func<T, string> versionFactory, Func<T, IEnumerable<string>> dependenciesFactory, CachePolicy policy = null)
        {
            // Blocks on the async path; GetResult raises an error of the task as it is, so a
            // connection error reaches the RedisConnectionException catch in InvokeFunc.
            return InvokeFunc(() =>
            {
                var db = Redis.GetDatabase();
                var task = GetValueOrDefaultAsync(db, key, itemFactory, versionFactory, dependenciesFactory, policy);
                return task.GetAwaiter().GetResult();
            });
        }

        private async Task<Tuple<T,string>> GetValueOrDefaultAsync<T>(IDatabase db, string key, Func<T> itemFactory, Func<T, string> versionFactory, Func<T, IEnumerable<string>> dependenciesFactory, CachePolicy policy = null)
        {
            var cached = await TryGetIfCacheExistAsync<T>(db,key).ConfigureAwait(false);
            // A hit returns the cached object and its version without calling any factory.
            if(cached.Item1)
            {
                   return new Tuple<T, string>(cached.Item2,cached.Item3);
            }
            //调用工厂方法获取数据
            var value = itemFactory();
            // On a miss, itemFactory, versionFactory and dependenciesFactory each run once, in
            // that order, and the last two receive the freshly built value. If two callers miss at
            // once, each builds and writes the value, and the later transaction wins.
            var version = versionFactory(value);
            //写入缓存
            return await SetCacheAsync(db, key, version, value, dependenciesFactory(value), policy).ConfigureAwait(false);
        }
       
        /// <summary>
        /// 写入key的值，存在的话覆盖
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="item"></param>
        /// <param name="version">版本号</param>
        /// <param name="dependencies">依赖的key</param>
        /// <param name="policy"></param>
        private async Task<Tuple<T,string>> SetCacheAsync<T>(IDatabase db, string key, string version, T item, IEnumerable<string> dependencies, CachePolicy policy = null)
        {
            // Serialization happens before the transaction, so a serializer error leaves both
            // Redis and the local cache untouched.
            byte[] data = _serializer.SerializeObject(item);
       
            TimeSpan? expiration = null;
            TimeSpan? slidingExpiration = null;
            // With no policy, both spans stay null. A null expiry makes KeyExpireAsync remove any
            // TTL, so the entry and its dependents list persist until removed.
            if (policy != null)
            {
                expiration = policy.Expiration;
                slidingExpiration = policy.SlidingExpiration;
            }

            // Redis TTLs do not slide by themselves, so the slide length is stored in whole seconds
            // (rounded up, as EXPIRE takes no fraction) in the hash and re-applied on each read. For
            // example, a 10-minute slide is stored as 600.
            if (slidingExpiration != null)
            {
                //slidingExpiration存放滑动到期时间，redis中不会实时更新key的剩余有效期，故手杜更新
                var tran = db.CreateTransaction();
                tran.KeyDeleteAsync(key);
                tran.HashSetAsync(key, new HashEntry[] {
                        new HashEntry("value",data),
                        new HashEntry("slidingExpiration",(long)Math.Ceiling(slidingExpiration.Value.TotalSeconds)),
                        new HashEntry("version",version)//带时间戳的版本值，用于消除与本地缓存的数据一致性
                });
                foreach (var dep in dependencies)
                {
                    // Appends this key to each dependency's list so that removing the dependency
                    // cascades here. The list is not deduplicated, so every write adds another
                    // copy; the cascade tolerates this because deleting an absent key does
                    // nothing.
                    tran.ListRightPushAsync(GetDepdencyStoreKey(dep), key);
                }
                tran.KeyExpireAsync(key, slidingExpiration);
                // The key's own dependents list gets the same TTL as the entry. If no list exists
                // yet, EXPIRE on it has no effect.
                tran.KeyExpireAsync(GetDepdencyStoreKey(key), slidingExpiration);
                // The commands queued on the transaction are sent as one MULTI/EXEC by
                // ExecuteAsync. Their individual tasks are not awaited because they complete
                // together with the exec.
                await tran.ExecuteAsync().ConfigureAwait(false);
            }//绝对过期/永不过期都可以使用redis提供的过期机制
            else
            {
                var tran = db.CreateTransaction();
                // Deleting first clears the whole hash. Without it, a slidingExpiration field left
                // by an earlier sliding write would survive, and reads would keep resetting the
                // TTL of an entry meant for absolute or no expiry.
                tran.KeyDeleteAsync(key);
                tran.HashSetAsync(key, new HashEntry[] {
                        new HashEntry("value",data),
                        new HashEntry("version",version)
                });

                //维护ttl
                foreach (var dep in dependencies)
                {
                    tran.ListRightPushAsync(GetDepdencyStoreKey(dep), key);
                }
                tran.KeyExpireAsync(key, expiration);
                tran.KeyExpireAsync(GetDepdencyStoreKey(key), expiration);
                await tran.ExecuteAsync().ConfigureAwait(false);
            }
            // Reached only after the transaction executes, so a failed write leaves no local copy
            // ahead of Redis.
            localCache[key] = new L2CacheItem() { Item = item, Version = version };
            return new Tuple<T,string>(item,version);
        }

        /// <summary>
        /// 计算依赖保持列表key名
        /// </summary>
        /// <param name="depKey"></param>
        /// <returns></returns>
        private static string GetDepdencyStoreKey(string depKey)
        {
            // Must match the '/#dependencies' suffix used in both Lua scripts. For the key
            // "Platform/MenuService/AllMenus//" it gives
            // "Platform/MenuService/AllMenus///#dependencies".
            return depKey + "/#dependencies";
        }

        /// <summary>
        /// 尝试获取缓存项
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private async Task<Tuple<bool, T, string>> TryGetIfCacheExistAsync<T>(IDatabase db, string key)
        {
            //尝试获取Version
            var existAndVersion = await TryGetCacheVersionAsync(db, key).ConfigureAwait(false);
            // A missing version field, which includes a missing key, is a miss, and the local
            // cache is not consulted.
            if (existAndVersion.Item1)
            {
                //检查本地缓存
                if (localCache.Contains(key))
                {
                    var item = (L2CacheItem)localCache.Get(key);
                    // Versions compare as plain strings, so a value rewritten under an unchanged
                    // version is served from the older local object. The cast also throws
                    // InvalidCastException if the same key was cached with a different T.
                    if (item.Version == existAndVersion.Item2)
                    {
                        return new Tuple<bool, T, string>(true, (T)item.Item, item.Version);
                    }
                }
                //一次性获取item及version
                var cache = await TryGetCacheItemAsync<T>(db, key).ConfigureAwait(false);
                // If the key vanished between the version read and the script, nothing is found and
                // the caller builds the value anew.
                if(cache.Item1)
                {
                    // Refreshes the local copy so that later reads at the same version skip
                    // transferring the remote value.
                    localCache[key] = new L2CacheItem() { Item = cache.Item2, Version = cache.Item3 };
                }

                return new Tuple<bool, T, string>(cache.Item1, cache.Item2, cache.Item3);
            }
            return new Tuple<bool, T, string>(false, default(T), null);
        }

        /// <summary>
        /// 尝试获取键key的version和滑动到期时间，如果此缓存项存在，则重置滑动到期时间
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        private async Task<Tuple<bool, T,string>> TryGetCacheItemAsync<T>(IDatabase db, string key)
        {
            // LuaScript.Prepare turns @key into a script parameter filled from the anonymous
            // object's key property.
            var script = LuaScript.Prepare(TRY_GET_AND_RESET_SLIDING_EXPIRATION_SCRIPT);
            var resultObj = await db.ScriptEvaluateAsync(script, new
            {
                key = key
            }).ConfigureAwait(false);
            // HGETALL on a missing key returns an empty array rather than null, so a missing key
            // still takes this branch and is told by its missing version.
            if (!resultObj.IsNull)
            {
                var result = (RedisResult[])resultObj;
                RedisResult value = null;
                RedisResult version = null;
                // HGETALL returns a flat array that alternates field name and field value, so
                // names sit at even indexes with their values right after. For example, [value,
                // bytes, version, v1] sets both locals in two steps.
                for (int i = 0; i < result.Length; i += 2)
                {
                    if (result[i].ToString() == "value")
                        value = result[i + 1];
                    else if (result[i].ToString() == "version")
                    {
                        version = result[i + 1];
                    }
                }
                if (version != null)
                {
                    // On this path a sliding entry's TTL is reset twice: once by
                    // TryGetCacheVersionAsync and again inside the script.
                    return new Tuple<bool, T, string>(true, _serializer.DeserializeObject<T>((byte[])value),version.ToString());
                }
            }
            return new Tuple<bool, T, string>(false, default(T),null);
        }
        /// <summary>
        /// 尝试获取当前version，并重置slidingExpiration
        /// </summary>
        /// <param name="db"></param>
        /// <param name="key"></param>
        /// <returns></returns>
        private async Task<Tuple<bool, string>> TryGetCacheVersionAsync(IDatabase db, string key)
        {
            // HMGET returns values in request order, with null for absent fields, so index 0 is
            // the version and index 1 is slidingExpiration.
            var result = await db.HashGetAsync(key, new RedisValue[] { "version", "slidingExpiration" }).ConfigureAwait(false);
            var version = result[0];
            var slidingExpiration = result[1];
            if (version.HasValue)
            {
                //重置slidingExpiration
                if (slidingExpiration.HasValue)
                {
                    // Resets the entry's TTL and its dependents list's, as the script path does.
                    // The stored value is in whole seconds, so 600 gives 10 minutes.
                    await db.KeyExpireAsync(key, TimeSpan.FromSeconds((int)slidingExpiration)).ConfigureAwait(false);
                    await db.KeyExpireAsync(GetDepdencyStoreKey(key), TimeSpan.FromSeconds((int)slidingExpiration)).ConfigureAwait(false);
                }
                return new Tuple<bool, string>(true, version.ToString());
            }
            return new Tuple<bool, string>(false, null);
        }

        /// <summary>
        /// 移除指定的key，及级联删除依赖此key的所有key
        /// </summary>
        /// <param name="key"></param>
        public void RemoveKey(string key)
        {
            InvokeAction(() =>
            {
                var db = this.Redis.GetDatabase();
                // The cascade script runs atomically in Redis. It deletes the key, reads
                // key/#dependencies, queues each listed key, deletes that list, then repeats for
                // each queued key. If A's list holds B and B's list holds C, removing A deletes A,
                // B, C and both lists; a cycle also ends, because each list is deleted once it is
                // read. Local cache entries are left in place, but their next read finds no
                // version in Redis and misses.
                var script = LuaScript.Prepare(CASCADE_REMOVE_KEYS_SCRIPT);
                db.ScriptEvaluateAsync(script, new
                {
                 
                    key = key
                }).GetAwaiter().GetResult();
            });
        }

        /// <summary>
        /// 写入key的值，存在的话覆盖
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="key"></param>
        /// <param name="item"></param>
        /// <param name="version">版本号</param>
        /// <param name="dependencies">依赖的key</param>
        /// <param name="policy"></param>
        public void Set<T>(string key, T item,string version, IEnumerable<string> dependencies, CachePolicy policy = null)
        {
            InvokeAction(() => {
                var db = this.Redis.GetDatabase();
                // Blocks until the write completes; the local cache is then updated as in the miss
                // path.
                SetCacheAsync(db, key, version, item, dependencies, policy).GetAwaiter().GetResult();
             });
        }

        public string ProviderName
        {
            get { return "RedisL2WithDependency"; }
        }

        /// <summary>
        /// 统一包装无返回值的异步调用
        /// </summary>
        /// <param name="action"></param>
        private void InvokeAction(Action action)
        {
            // Adapts an Action to InvokeFunc so both share one reconnect-and-retry path.
            InvokeFunc(() =>
           {
               action();
               return 0;
           });
        }

        /// <summary>
        /// 统一包装有返回值的异步调用
        /// </summary>
        /// <param name="func"></param>
        /// <returns></returns>
        private T InvokeFunc<T>(Func<T> func)
        {
            try
            {
                // Each lambda calls Redis.GetDatabase() inside itself, so the retry below runs
                // against the replaced multiplexer.
                return func();
            }
            catch (RedisConnectionException)
            {
                LoggerManager.Info("redis连接错误，尝试重新创建连接...");
                try
                {
                    // Calls CreateConnectionMultiplexer rather than the GetConnectionMultiplexer
                    // used in Redis, and stores the result in _redis for all later calls.
                    _redis = _connFactory.CreateConnectionMultiplexer(); 
                    LoggerManager.Info("尝试重新创建连接成功。");
                }
                catch(RedisConnectionException ex)
                {
                    LoggerManager.Info("尝试重新创建连接失败。");
                    // Only UnableToResolvePhysicalConnection is translated; any other failure type
                    // rethrows the original exception.
                    if(ex.FailureType==ConnectionFailureType.UnableToResolvePhysicalConnection)
                    {
                        throw new RemoteCacheNoAvailableConnectionException(ex);
                    }
                    else
                    {
                        throw;
                    }
                }
                // The whole func runs again, exactly once. On the miss path this can call the item
                // factories a second time, and a failure of the retry propagates unchanged.
                return func();
            }
        }

        /// <summary>
        /// Local-cache entry that pairs the deserialized object with the Redis version it was read
        /// or written at.
        /// </summary>
        private class L2CacheItem
        {
            public object Item { get; set; }
            public string Version { get; set; }
        }
    }
}
