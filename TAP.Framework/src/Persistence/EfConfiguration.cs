using System.Collections.Concurrent;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Linq;

namespace TAP.Persistence
{
    /// <summary>
    /// Entity Framework's settings for the contexts of this framework; the providers stay those
    /// of the configuration file. A connection that does not name its provider factory (as
    /// ADO.NET providers built for .NET Standard do not) gets the factory of the
    /// DbProviderFactories entry from its assembly that creates its type of connection.
    /// </summary>
    public class EfConfiguration : DbConfiguration
    {
        public EfConfiguration()
        {
            SetProviderFactoryResolver(new ProviderFactoryResolver());
        }

        private class ProviderFactoryResolver : IDbProviderFactoryResolver
        {
            private readonly ConcurrentDictionary<System.Type, DbProviderFactory> _factories = new ConcurrentDictionary<System.Type, DbProviderFactory>();

            public DbProviderFactory ResolveProviderFactory(DbConnection connection)
            {
                return DbProviderFactories.GetFactory(connection) ?? _factories.GetOrAdd(connection.GetType(), type =>
                    DbProviderFactories.GetFactoryClasses().Rows.Cast<DataRow>()
                        .Where(row => ((string)row["AssemblyQualifiedName"]).Split(',')[1].Trim() == type.Assembly.GetName().Name)
                        .Select(row => DbProviderFactories.GetFactory(row))
                        .First(factory => factory.CreateConnection().GetType() == type));
            }
        }
    }
}
