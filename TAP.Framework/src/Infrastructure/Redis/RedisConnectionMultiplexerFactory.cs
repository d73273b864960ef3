using StackExchange.Redis;
using TAP.Utility;

namespace TAP.Infrastructure.Redis
{
    /// <summary>
    /// Gives connections to the Redis server named by the appSetting "RedisConnection".
    /// </summary>
    public interface IRedisConnectionMultiplexerFactory
    {
        /// <summary>The shared connection, made on first use.</summary>
        ConnectionMultiplexer GetConnectionMultiplexer();

        /// <summary>A new connection, which becomes the shared one.</summary>
        ConnectionMultiplexer CreateConnectionMultiplexer();
    }

    public class RedisConnectionMultiplexerFactory : IRedisConnectionMultiplexerFactory
    {
        private ConnectionMultiplexer _connection;

        public ConnectionMultiplexer GetConnectionMultiplexer()
        {
            return _connection ?? CreateConnectionMultiplexer();
        }

        public ConnectionMultiplexer CreateConnectionMultiplexer()
        {
            return _connection = ConnectionMultiplexer.Connect(AppSettingCache.Get("RedisConnection", "127.0.0.1:6379"));
        }
    }
}
