/*
 * Writes codes, application configs, menus and holidays through the management services and reads
 * them back through the read services, some also through directly constructed service classes.
 * Each test uses its own J0x-prefixed names and values, so filtering by prefix, code or name picks
 * out only its own rows among what other tests wrote.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using RENLAVIK.InfrastructureData;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using RENLAVIK.InfrastructureData.Enums;
using TAP.Infrastructure.Dependency;
using Xunit;

namespace RENLAVIK.Tests
{
    public class ReadServiceTests : DatabaseTest
    {
        [Fact]
        public void J03_organisation_grades_are_the_codes_of_the_grade_type_in_their_order()
        {
            var manage = DependencyContainerFactory.Resolve<IManageCodeService>();
            manage.AddCodeInfo(new NameValueCollection { { "TypeName", "机构级别" }, { "CodeName", "J03省级" }, { "CodeValue", "J03-1" } });
            manage.AddCodeInfo(new NameValueCollection { { "TypeName", "机构级别" }, { "CodeName", "J03市级" }, { "CodeValue", "J03-2" } });
            var codes = manage.GetCodeInfosByTypeName("机构级别");
            // OrderCodeInfo takes ids in the wanted order, so putting J03-2 first makes 市级 precede
            // 省级.
            manage.OrderCodeInfo(new[] { codes.Single(x => x.CodeValue == "J03-2").Id, codes.Single(x => x.CodeValue == "J03-1").Id });

            var grades = DependencyContainerFactory.Resolve<IOrganiseGradeService>();
            // The J03 filter drops any other grades the type holds.
            Assert.Equal(new[] { "J03市级", "J03省级" }, grades.GetOrganiseGrades().Where(x => x.Value.StartsWith("J03")).Select(x => x.Text));
            var grade = grades.GetOrganiseGrade("J03-1");
            Assert.Equal("J03省级", grade.Text);
            // Level equals OrderNo, so J03-1, ordered second, gets the higher level.
            Assert.Equal(grade.OrderNo, grade.Level);
            Assert.True(grade.Level > grades.GetOrganiseGrade("J03-2").Level);
        }

        [Fact]
        public void J03_an_unknown_grade_is_null()
        {
            Assert.Null(DependencyContainerFactory.Resolve<IOrganiseGradeService>().GetOrganiseGrade("J03-none"));
        }

        [Fact]
        public void J04_application_configs_written_through_management_are_read_through_the_cached_service_and_facade()
        {
            var manage = DependencyContainerFactory.Resolve<IManageApplicationConfigService>();
            manage.AddApplicationConfig(new NameValueCollection { { "AppCode", "J04App" }, { "AppName", "J04应用" }, { "DbName", "J04Db" }, { "WebRoot", "/j04/" } });

            var config = DependencyContainerFactory.Resolve<IApplicationConfigService>().GetApplicationConfig("J04App");
            Assert.Equal("J04应用", config.AppName);
            Assert.Equal("/j04/", config.WebRoot);
            // A config is enabled as soon as it is added.
            Assert.Equal(ApplicationConfigState.Enabled, config.State);
            Assert.True(config.Enabled);
            Assert.Contains(new ApplicationConfigService().GetApplicationConfigs(), x => x.AppCode == "J04App");

            // After the config is disabled, a fresh ApplicationConfigService no longer lists it.
            manage.ChangeApplicationConfigStatus(manage.GetAllApplicationConfigs().Single(x => x.AppCode == "J04App").Id, ModelStateEnum.Disable);
            Assert.DoesNotContain(new ApplicationConfigService().GetApplicationConfigs(), x => x.AppCode == "J04App");
        }

        [Fact]
        public void J04_a_duplicate_or_incomplete_config_is_refused_and_an_unknown_app_code_is_null()
        {
            var manage = DependencyContainerFactory.Resolve<IManageApplicationConfigService>();
            manage.AddApplicationConfig(new NameValueCollection { { "AppCode", "J04Dup" }, { "AppName", "J04重复" }, { "DbName", "J04Db" } });
            // A second add with the same AppCode throws InvalidOperationException, and one without
            // DbName throws ArgumentNullException. The checks that follow show that neither leaves
            // a row.
            Assert.Throws<InvalidOperationException>(() => manage.AddApplicationConfig(new NameValueCollection { { "AppCode", "J04Dup" }, { "AppName", "J04重复" }, { "DbName", "J04Db" } }));
            Assert.Throws<ArgumentNullException>(() => manage.AddApplicationConfig(new NameValueCollection { { "AppCode", "J04NoDb" }, { "AppName", "J04无库" } }));
            Assert.Single(manage.GetAllApplicationConfigs(), x => x.AppCode == "J04Dup");
            Assert.Null(new ApplicationConfigService().GetApplicationConfig("J04NoDb"));
        }

        [Fact]
        public void J05_menus_written_through_management_are_read_through_the_cached_service()
        {
            var manage = DependencyContainerFactory.Resolve<IManageWebMenuService>();
            manage.AddMenu(new NameValueCollection { { "MenuName", "J05根" }, { "SuperId", "0" }, { "AppCode", "Main" } });
            // The menu id is read back by name and turned into a string, the form the read service
            // takes.
            var rootId = manage.GetAllMenus().Single(x => x.MenuName == "J05根").Id.ToString();
            var menus = DependencyContainerFactory.Resolve<IMenuService>();
            Assert.Equal("J05根", menus.GetMenu(rootId).MenuName);

            manage.AddMenu(new NameValueCollection { { "MenuName", "J05乙" }, { "SuperId", rootId }, { "MenuHref", "b.aspx" } });
            manage.AddMenu(new NameValueCollection { { "MenuName", "J05甲" }, { "SuperId", rootId }, { "MenuHref", "a.aspx" } });
            var children = manage.GetChildrenMenus(rootId);
            // OrderItem takes the parent id and the children's ids in the wanted order, so 甲,
            // added second, is put first.
            manage.OrderItem(rootId, new[] { children.Single(x => x.MenuName == "J05甲").Id.ToString(), children.Single(x => x.MenuName == "J05乙").Id.ToString() });

            Assert.Equal(new[] { "J05甲", "J05乙" }, menus.GetChildrenMenus(rootId).Select(x => x.MenuName));
            // On the read side, OwnerId holds the SuperId written.
            Assert.Contains(menus.GetAllMenus(), x => x.MenuName == "J05乙" && x.OwnerId == rootId && x.MenuHref == "b.aspx");
        }

        [Fact]
        public void J05_an_unknown_menu_is_null_and_the_oracle_only_sso_menu_query_fails_on_sqlite()
        {
            var menus = DependencyContainerFactory.Resolve<IMenuService>();
            Assert.Null(menus.GetMenu("-5"));
            // The named registration NativeMenuServiceImpl is checked as well as the default one.
            Assert.Null(DependencyContainerFactory.Resolve<IMenuService>("NativeMenuServiceImpl").GetMenu("-5"));
            // Children of an unknown menu come back as an empty list, not null.
            Assert.Empty(menus.GetChildrenMenus("-5"));
            // GET_ALLMENU_SQL uses CONNECT BY, which SQLite cannot parse.
            Assert.ThrowsAny<Exception>(() => menus.GetSSOMenus());
        }

        [Fact]
        public void J06_holidays_written_through_management_are_read_by_date()
        {
            var manage = DependencyContainerFactory.Resolve<IManageHolidayService>();
            manage.AddHoliDay(new NameValueCollection { { "Date", "2091-05-01" }, { "DayKind", "J06劳动节" } });
            manage.AddHoliDay(new NameValueCollection { { "Date", "2091-05-02" }, { "DayKind", "J06劳动节" } });
            manage.AddHoliDay(new NameValueCollection { { "Date", "2091-05-05" }, { "DayKind", "J06周六" } });
            manage.AddHoliDay(new NameValueCollection { { "Date", "2091-05-08" }, { "DayKind", "J06其后" } });

            var workdays = DependencyContainerFactory.Resolve<IWorkdayService>();
            // The range runs from the evening of the first holiday to the morning of the third.
            // Time of day is ignored, so all three of those holidays come back and the later one
            // is left out.
            var holidays = workdays.GetHolidays(new DateTime(2091, 5, 1, 18, 0, 0), new DateTime(2091, 5, 5, 8, 0, 0));
            Assert.Equal(new[] { new DateTime(2091, 5, 1), new DateTime(2091, 5, 2), new DateTime(2091, 5, 5) }, holidays.Select(x => x.Date));
            Assert.Equal("J06劳动节", holidays[0].Name);
            // With the third argument false, the same week gives 2, one fewer than the three
            // holidays it holds.
            Assert.Equal(2, workdays.GetHolidays(new DateTime(2091, 5, 1), new DateTime(2091, 5, 7), false).Count);
            // An afternoon on a holiday still counts as the holiday.
            Assert.True(workdays.IsHoliday(new DateTime(2091, 5, 2, 15, 30, 0)));
            Assert.False(workdays.IsHoliday(new DateTime(2091, 5, 3)));
        }
    }
}
