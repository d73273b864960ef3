using System.Configuration;
using TAP.Utility;

namespace TAP.Persistence
{
    /// <summary>
    /// Opens contexts and ADO helpers on the databases named in the connection strings. An empty
    /// name means the connection string "Default"; the appSetting "DbSchema" names the schema
    /// the model is built for.
    /// </summary>
    public class DbFactory : IEFContextFactory
    {
        public static readonly DbFactory Instance = new DbFactory();

        public IEfContext GetDbContext(string name = null)
        {
            return new EfContext(ConnectionName(name), AppSettingCache.Get<string>("DbSchema", null));
        }

        public DbHelp GetDbHelp(string name)
        {
            return new DbHelp(ConfigurationManager.ConnectionStrings[ConnectionName(name)]);
        }

        IEfContext IEFContextFactory.CreateContext()
        {
            return GetDbContext();
        }

        private static string ConnectionName(string name)
        {
            return string.IsNullOrEmpty(name) ? "Default" : name;
        }
    }
}
