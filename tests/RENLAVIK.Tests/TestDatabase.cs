using System;
using System.IO;
using TAP.Persistence;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RENLAVIK.Tests
{
    /// <summary>
    /// The database of the test run: created once, from the schema that ships with 002, in the
    /// file the connection string "Default" names.
    /// </summary>
    public static class TestDatabase
    {
        private static readonly Lazy<bool> created = new Lazy<bool>(() =>
        {
            File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "renlavik-tests.db"));
            Execute(File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RENLAVIK.sqlite.sql")));
            return true;
        });

        public static void EnsureCreated()
        {
            var done = created.Value;
        }

        /// <summary>Runs SQL with :name parameters given as name, value pairs.</summary>
        public static void Execute(string sql, params object[] nameValues)
        {
            using (var db = DbFactory.Instance.GetDbHelp(""))
            {
                db.ExecuteNonQuery(sql, command =>
                {
                    var parameters = new System.Data.Common.DbParameter[nameValues.Length / 2];
                    for (int i = 0; i < parameters.Length; i++)
                    {
                        parameters[i] = command.CreateParameter((string)nameValues[2 * i], nameValues[2 * i + 1]);
                    }
                    return parameters;
                });
            }
        }
    }

    /// <summary>A test on the test database.</summary>
    [Trait("Category", "Database")]
    public abstract class DatabaseTest
    {
        protected DatabaseTest()
        {
            TestDatabase.EnsureCreated();
        }
    }
}
