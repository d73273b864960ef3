/*
 * Exercises the services end to end on a rebuilt SQLite file. It runs the schema script, resolves
 * the container and runs every IWarmupSource, then writes codes, an application config, two menus
 * and a holiday through the manage services. Each value is read back through the read services and
 * printed. The order matters: the schema must exist before any service runs, the code type before
 * its codes, and the root menu before its child, whose SuperId is the root's generated id.
 */
using System;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using TAP.Infrastructure.Dependency;
using TAP.Infrastructure.Util;
using TAP.Persistence;

namespace RENLAVIK.InfrastructureData.Example
{
    /// <summary>
    /// Starts the infrastructure data services as a host would, on a fresh SQLite database: writes
    /// a little data through the management services and reads it back through the read services.
    /// </summary>
    internal static class Program
    {
        private static void Main()
        {
            // A fresh database file (the connection string "Default") from the schema that ships with 002.
            var folder = AppDomain.CurrentDomain.BaseDirectory;
            // File.Delete does nothing when the file is absent, so the first run works too.
            // Deleting it makes the script run on an empty database.
            File.Delete(Path.Combine(folder, "renlavik-example.db"));
            using (var db = DbFactory.Instance.GetDbHelp(""))
            {
                // The null second argument supplies no parameters, since the script takes none.
                db.ExecuteNonQuery(File.ReadAllText(Path.Combine(folder, "RENLAVIK.sqlite.sql")), null);
            }
            Console.WriteLine("Database created: renlavik-example.db");

            // The host's start: the container (framework, discovered components, Startup), then the warm-up sources.
            var container = DependencyContainerFactory.Container;
            // Each registered warm-up source runs once, in the order ResolveAll returns them,
            // before any data is written.
            foreach (var source in container.ResolveAll<IWarmupSource>())
            {
                source.Warmup();
                Console.WriteLine("Warmed up: " + source.GetType().Name);
            }

            // Data written through the management services.
            var codes = container.Resolve<IManageCodeService>();
            // The code type goes in first, because the AddCodeInfo calls below name it by
            // TypeName.
            codes.AddCodeType(new NameValueCollection { { "TypeName", "机构级别" } });
            codes.AddCodeInfo(new NameValueCollection { { "TypeName", "机构级别" }, { "CodeName", "省级" }, { "CodeValue", "1" } });
            codes.AddCodeInfo(new NameValueCollection { { "TypeName", "机构级别" }, { "CodeName", "市级" }, { "CodeValue", "2" } });
            container.Resolve<IManageApplicationConfigService>().AddApplicationConfig(
                new NameValueCollection { { "AppCode", "Main" }, { "AppName", "主系统" }, { "DbName", "Default" }, { "WebRoot", "/" } });
            var webMenus = container.Resolve<IManageWebMenuService>();
            webMenus.AddMenu(new NameValueCollection { { "MenuName", "系统管理" }, { "SuperId", "0" }, { "AppCode", "Main" } });
            // The root's Id comes from the database, so it is found by name. Single throws if no
            // menu or more than one menu is named 系统管理.
            var rootMenuId = webMenus.GetAllMenus().Single(x => x.MenuName == "系统管理").Id.ToString();
            webMenus.AddMenu(new NameValueCollection { { "MenuName", "代码管理" }, { "SuperId", rootMenuId }, { "MenuHref", "codes.aspx" }, { "AppCode", "Main" } });
            // The date is passed as text in the collection, like every other value here.
            container.Resolve<IManageHolidayService>().AddHoliDay(new NameValueCollection { { "Date", "2030-10-01" }, { "DayKind", "国庆节" } });
            Console.WriteLine("Written: code type 机构级别 with 2 codes, app config Main, 2 menus, holiday 2030-10-01");

            // Read back through the read services, their cache decorators on the path.
            var code = container.Resolve<ICodeService>().GetCodeItem("机构级别", "市级");
            Console.WriteLine("J02 code 机构级别/市级 = " + code.CodeValue);
            foreach (var grade in container.Resolve<IOrganiseGradeService>().GetOrganiseGrades())
            {
                Console.WriteLine("J03 organisation grade: " + grade.Text + " (" + grade.Value + ")");
            }
            var config = container.Resolve<IApplicationConfigService>().GetApplicationConfig("Main");
            Console.WriteLine("J04 app config Main: " + config.AppName + ", web root " + config.WebRoot + ", " + config.State);
            var menus = container.Resolve<IMenuService>();
            // Lists the menus whose parent is the root written above. GetMenu runs again for each
            // child to print the parent's name.
            foreach (var menu in menus.GetChildrenMenus(rootMenuId))
            {
                Console.WriteLine("J05 menu under " + menus.GetMenu(rootMenuId).MenuName + ": " + menu.MenuName + " -> " + menu.MenuHref);
            }
            var workdays = container.Resolve<IWorkdayService>();
            // The range covers 1 to 7 October 2030, and only 1 October was written as a holiday.
            foreach (var holiday in workdays.GetHolidays(new DateTime(2030, 10, 1), new DateTime(2030, 10, 7)))
            {
                Console.WriteLine("J06 holiday: " + holiday.Date.ToString("yyyy-MM-dd") + " " + holiday.Name);
            }
            // 2 October was never written, so this shows how IsHoliday treats a day with no stored
            // holiday.
            Console.WriteLine("J06 2030-10-02 is a holiday: " + workdays.IsHoliday(new DateTime(2030, 10, 2)));
        }
    }
}
