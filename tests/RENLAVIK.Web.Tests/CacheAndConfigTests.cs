/*
 * Tests the cache providers, the config helpers, URL encryption and the local account lookup, all
 * in the shared "Web" collection. The cache test runs one remove, build, reread and remove cycle
 * on each of three providers. The Redis connection test gives a second application domain its own
 * config file naming a free port. It reads once before redis-server is started on that port and
 * once after. It then kills the server and unloads the domain, each in a finally block.
 */
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using RENLAVIK.Web.Common;
using RENLAVIK.Web.Common.Utils.Cache;
using RENLAVIK.Web.Common.Utils.Cache.Impl;
using RENLAVIK.Web.SSO;
using RENLAVIK.Web.Utils.Cache.Impl;
using Xunit;

namespace RENLAVIK.Web.Tests
{
    public class CacheAndConfigTests : WebTest
    {
        [Fact]
        public void W07_CacheProviders()
        {
            // The test expects the shared provider to report "Redis" and the local one "Memory".
            var redis = CacheProviderFactory.GetProvider();
            var memory = CacheProviderFactory.GetLocalProvider();
            Assert.Equal(new[] { "Redis", "Memory" }, new[] { redis.ProviderName, memory.ProviderName });
            foreach (var cache in new[] { redis, memory, new NullCacheProvider() })
            {
                var key = "W07:" + cache.ProviderName;
                // Removing first keeps a value left by an earlier run from being returned in place
                // of the factory's "first".
                cache.RemoveKey(key);
                Assert.Equal("first", cache.GetValueOrDefault(key, () => "first", new CachePolicy { SlidingExpiration = TimeSpan.FromMinutes(1) }));
                // The test expects NullCacheProvider to keep nothing, so its second read calls the
                // factory again and yields "second"; the other two still hold "first".
                var kept = cache is NullCacheProvider ? "second" : "first";
                Assert.Equal(kept, cache.GetValueOrDefault(key, () => "second"));
                cache.RemoveKey(key);
                string value;
                // After the removal every provider must report a miss.
                Assert.False(cache.TryGet(key, out value));
            }
        }

        /// <summary>The Redis provider of an application domain whose settings name the given port.</summary>
        public class RedisOfOwnDomain : MarshalByRefObject
        {
            /// <summary>
            /// Runs inside the other domain and turns any failure into its exception type name, so
            /// the test compares plain strings across the domain boundary.
            /// </summary>
            public string Read()
            {
                try
                {
                    return new RedisCacheProvider().GetValueOrDefault("W07:own", () => "built");
                }
                catch (Exception e)
                {
                    return e.GetType().Name;
                }
            }
        }

        [Fact]
        public void W07_TheRedisProviderConnectsOnceTheServerIsUp()
        {
            // Binding port 0 lets the OS choose a free loopback port; stopping the listener right
            // away leaves that port for redis-server later.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            var config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "w07-redis.config");
            // The single appSetting makes ConfigurationManager in the new domain read this port
            // instead of the run's own Redis port.
            File.WriteAllText(config, "<configuration><appSettings><add key=\"Redis.ConnectionString\" value=\"127.0.0.1:" + port + "\" /></appSettings></configuration>");
            // ApplicationBase stays the test folder so the new domain can load this assembly.
            var domain = AppDomain.CreateDomain("W07", null, new AppDomainSetup { ApplicationBase = AppDomain.CurrentDomain.BaseDirectory, ConfigurationFile = config });
            try
            {
                // RedisOfOwnDomain derives from MarshalByRefObject, so this is a proxy and Read
                // executes in the new domain with its config.
                var redis = (RedisOfOwnDomain)domain.CreateInstanceAndUnwrap(typeof(RedisOfOwnDomain).Assembly.FullName, typeof(RedisOfOwnDomain).FullName);
                // Nothing listens on the port yet, so the expected result is the connect
                // exception's type name.
                Assert.Equal("RemoteCacheUnableToConnectException", redis.Read());
                // StartRedis returns only once the port accepts connections, polling 50 times at
                // 100 ms.
                var server = Servers.StartRedis(port);
                try
                {
                    Assert.Equal("built", redis.Read());
                }
                finally
                {
                    // Killing in finally keeps a failed assertion from leaving redis-server
                    // running.
                    server.Kill();
                }
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        [Fact]
        public void W08_ConfigHelp()
        {
            NewRequest();
            Assert.Equal("init-pass", ConfigHelp.GetDefaultPassword("zhang"));
            Assert.Equal("on", ConfigHelp.GetAppWebConfigValue("Main", "W08.SendMail"));
            // Assert.Throws matches the exact type, so an unknown application name must raise
            // Exception itself, not a subclass.
            Assert.Throws<Exception>(() => ConfigHelp.GetAppWebConfigValue("W08-NoSuchApp", "W08.SendMail"));
            // without LoginPage and GetSessionPage settings: beside UserValidateServiceUrl
            Assert.EndsWith("/default.aspx", ConfigHelp.GetLoginPage);
            Assert.EndsWith("/webservices/getsessionid.aspx", ConfigHelp.GetSessionPage);
        }

        [Fact]
        public void W15_LocalEncryptionAndAuthority()
        {
            var encryption = new NativeEncryptionService();
            Assert.Equal("W15 text", encryption.DecryptData(encryption.EncryptData("W15 text")));
            const string url = "http://127.0.0.1/sub/page.aspx?x=1";
            Assert.Equal(url, UrlEncryptHelper.DecryptData(UrlEncryptHelper.EncryptData(url)));
            // Base64 of plain text that carries no signature must raise SignException rather than
            // return the text.
            Assert.Throws<SignException>(() => UrlEncryptHelper.DecryptData(Convert.ToBase64String(Encoding.UTF8.GetBytes("no sign"))));

            Assert.Equal("管理员", new NativeAuthorityService().GetAccountByLoginId("admin").UserName);
            // An unknown login id gives null rather than an exception.
            Assert.Null(new NativeAuthorityService().GetAccountByLoginId("W15-nobody"));
        }
    }
}
