using System;
using System.Collections.Concurrent;
using System.Data;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.Linq;

namespace TAP.Persistence
{
    /// <summary>
    /// Entity Framework's settings for the contexts of this framework; the providers stay those
    /// of the configuration file. A connection that does not name its provider factory (as
    /// ADO.NET providers built for .NET Standard do not) gets the factory of the
    /// DbProviderFactories entry from its assembly that creates its type of connection.
    /// Before Entity Framework opens a connection, SQLite's CHARINDEX is replaced (CharIndex).
    /// </summary>
    public class EfConfiguration : DbConfiguration
    {
        static EfConfiguration()
        {
            SQLiteFunction.RegisterFunction(typeof(CharIndex));
        }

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

        /// <summary>
        /// CHARINDEX(text, within), into which the SQLite provider turns string.Contains: the
        /// 1-based place of text in within (in .NET chars), 0 when it is not there or empty,
        /// null when either is null. It takes the place of System.Data.SQLite's own, which gives
        /// false places on multibyte text (CHARINDEX('入库', '报表导出组件') is 3).
        /// </summary>
        [SQLiteFunction(Name = "CHARINDEX", Arguments = 2, FuncType = FunctionType.Scalar)]
        private class CharIndex : SQLiteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[0] is DBNull || args[1] is DBNull)
                {
                    return null;
                }
                var text = args[0].ToString();
                return text.Length == 0 ? 0 : args[1].ToString().IndexOf(text, StringComparison.Ordinal) + 1;
            }
        }
    }
}
