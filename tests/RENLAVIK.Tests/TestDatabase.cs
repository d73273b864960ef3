using System;
using System.Collections.Specialized;
using System.IO;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using TAP.Infrastructure.Dependency;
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
            // The codes the program itself reads. The role types come first, so that their ids are
            // those of DefaultRoleType (1 and 2).
            var codes = DependencyContainerFactory.Resolve<IManageCodeService>();
            AddCodes(codes, "角色类别", "系统管理员", "Administrator", "单位管理员", "OrganiseAdministrator", "临时", "Temporary");
            AddCodes(codes, "系统参数", "初始密码", InitialPassword);
            return true;
        });

        /// <summary>The initial password of new accounts (the code 系统参数/初始密码).</summary>
        public const string InitialPassword = "init-pass";

        public static void EnsureCreated()
        {
            var done = created.Value;
        }

        /// <summary>Adds a code type and its codes, given as name, value pairs.</summary>
        public static void AddCodes(IManageCodeService codes, string typeName, params string[] nameValues)
        {
            codes.AddCodeType(new NameValueCollection { { "TypeName", typeName } });
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                codes.AddCodeInfo(new NameValueCollection { { "TypeName", typeName }, { "CodeName", nameValues[i] }, { "CodeValue", nameValues[i + 1] } });
            }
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
