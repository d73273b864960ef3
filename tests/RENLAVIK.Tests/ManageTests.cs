/*
 * Tests the stand-alone system-management services (application configs, code types and codes,
 * working hours, holidays, delegations, web menus and resource catalogues) by resolving each
 * service from the dependency container and driving it through add, modify, order, state change
 * and delete. Every request is a NameValueCollection built by Form, as a web form would post it.
 * Each test checks its results through the same service's getters. Records use a test-specific
 * prefix such as J27 or J35, so lookups by code or name find only the current test's rows.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using RENLAVIK.InfrastructureData;
using RENLAVIK.InfrastructureData.Domain.Exception;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using RENLAVIK.InfrastructureData.Enums;
using TAP.Infrastructure.Dependency;
using TAP.Utility.Exceptions;
using Xunit;

namespace RENLAVIK.Tests
{
    /// <summary>The system-management services that stand alone: configs, codes, calendar, delegations, menus.</summary>
    public class ManageTests : DatabaseTest
    {
        /// <summary>
        /// Each call asks DependencyContainerFactory for the registered implementation, so tests
        /// receive services and never construct them.
        /// </summary>
        internal static T Get<T>()
        {
            return DependencyContainerFactory.Resolve<T>();
        }

        /// <summary>A form of name, value pairs.</summary>
        internal static NameValueCollection Form(params string[] nameValues)
        {
            // Arguments are read in pairs, name then value; an odd count makes nameValues[i + 1]
            // run past the end and throw IndexOutOfRangeException. For example, Form("Id", "7",
            // "AppName", "x") gives Id=7 and AppName=x.
            var form = new NameValueCollection();
            for (int i = 0; i < nameValues.Length; i += 2)
            {
                // Add rather than the indexer, so a repeated name keeps both values, which
                // NameValueCollection returns joined by a comma.
                form.Add(nameValues[i], nameValues[i + 1]);
            }
            return form;
        }

        [Fact]
        public void J27_application_configs_are_added_modified_ordered_disabled_and_deleted()
        {
            // Two configs are added so that ordering and the duplicate-code check each have a
            // second row to act on.
            var manage = Get<IManageApplicationConfigService>();
            manage.AddApplicationConfig(Form("AppName", "J27甲", "AppCode", "J27-a", "DbName", "J27db"));
            manage.AddApplicationConfig(Form("AppName", "J27乙", "AppCode", "J27-b", "DbName", "J27db"));
            // Single throws when the code is absent or occurs twice, so every lookup also checks
            // that the code is unique.
            Func<string, ApplicationConfigViewModel> find = code => manage.GetAllApplicationConfigs().Single(x => x.AppCode == code);
            var a = find("J27-a");
            var b = find("J27-b");
            // A new config is expected to start in state "A" at level 1 without either being
            // supplied.
            Assert.Equal(new object[] { "J27甲", "A", (short?)1 }, new object[] { a.AppName, a.StateStr, a.AppLevel });

            // Only Id, AppName and WebRoot are posted, and AppCode and DbName are not rechecked
            // afterwards.
            manage.ModifyApplicationConfig(Form("Id", a.Id, "AppName", "J27丙", "WebRoot", "/j27"));
            Assert.Equal("J27丙", manage.GetApplicationConfig(a.Id).AppName);
            Assert.Equal("/j27", manage.GetApplicationConfig(a.Id).WebRoot);

            // The ids are passed in the desired order, b before a, and the listing is then
            // expected to follow it.
            manage.OrderApplicationConfig(new[] { b.Id, a.Id });
            var ordered = manage.GetAllApplicationConfigs().Where(x => x.Id == a.Id || x.Id == b.Id).Select(x => x.AppCode);
            Assert.Equal(new[] { "J27-b", "J27-a" }, ordered);

            // Disabling is expected to show as state "H" in the list view, where "A" marked the
            // new record.
            manage.ChangeApplicationConfigStatus(a.Id, ModelStateEnum.Disable);
            Assert.Equal("H", find("J27-a").StateStr);

            // Giving b the code already held by a is refused, and the next line checks that b's
            // code was left unchanged.
            Assert.Throws<InvalidOperationException>(() => manage.ModifyApplicationConfig(Form("Id", b.Id, "AppCode", "J27-a")));
            Assert.Equal("J27-b", manage.GetApplicationConfig(b.Id).AppCode);
            manage.DeleteApplicationConfig(b.Id);
            Assert.DoesNotContain(manage.GetAllApplicationConfigs(), x => x.AppCode == "J27-b");

            // The stored procedure behind the reset is Oracle's; System.Data.SQLite runs no stored procedures.
            Assert.Throws<NotSupportedException>(() => manage.ResetApplicationConfig(a.Id));
        }

        [Fact]
        public void J27_an_application_config_needs_a_name_code_and_database_and_a_unique_code()
        {
            var manage = Get<IManageApplicationConfigService>();
            manage.AddApplicationConfig(Form("AppName", "J27丁", "AppCode", "J27-d", "DbName", "J27db"));
            // Reusing the code "J27-d" under a different name is still refused, so uniqueness is
            // decided by AppCode alone.
            Assert.Throws<InvalidOperationException>(() => manage.AddApplicationConfig(Form("AppName", "J27戊", "AppCode", "J27-d", "DbName", "J27db")));
            // Each of these three forms leaves out one of AppName, AppCode or DbName, and each
            // omission alone is expected to raise ArgumentNullException.
            Assert.Throws<ArgumentNullException>(() => manage.AddApplicationConfig(Form("AppCode", "J27-e", "DbName", "J27db")));
            Assert.Throws<ArgumentNullException>(() => manage.AddApplicationConfig(Form("AppName", "J27戊", "DbName", "J27db")));
            Assert.Throws<ArgumentNullException>(() => manage.AddApplicationConfig(Form("AppName", "J27戊", "AppCode", "J27-e")));
            // An id that was never stored gives the typed not-found exception, not a silent no-op.
            Assert.Throws<EntityNotFoundException<RENLAVIK.InfrastructureData.Entity.ApplicationConfig>>(() => manage.DeleteApplicationConfig("-27"));
        }

        [Fact]
        public void J28_code_types_and_codes_are_added_modified_ordered_and_deleted()
        {
            var manage = Get<IManageCodeService>();
            manage.AddCodeType(Form("TypeName", "J28类型", "AppCode", "J28app"));
            manage.AddCodeType(Form("TypeName", "J28类型二", "AppCode", "J28app"));
            var types = manage.GetCodeTypesByAppCode("J28app");
            // The names are sorted before comparing because the order of a fresh listing is not
            // yet fixed.
            Assert.Equal(new[] { "J28类型", "J28类型二" }, types.Select(x => x.TypeName).OrderBy(x => x));
            var type = types.Single(x => x.TypeName == "J28类型");
            manage.ModifyCodeType(Form("Id", type.Id, "Remark", "J28备注"));
            Assert.Equal("J28备注", manage.GetCodeType(type.Id).Remark);
            // Reversing the fetched ids and saving them is expected to reverse the listing, as the
            // next line checks.
            manage.OrderCodeType(types.Select(x => x.Id).Reverse().ToArray());
            Assert.Equal(types.Select(x => x.TypeName).Reverse(), manage.GetCodeTypesByAppCode("J28app").Select(x => x.TypeName));

            // Codes are tied to their type by TypeName, not by the type's Id.
            manage.AddCodeInfo(Form("TypeName", "J28类型", "CodeName", "甲", "CodeValue", "A"));
            manage.AddCodeInfo(Form("TypeName", "J28类型", "CodeName", "乙", "CodeValue", "B"));
            var codes = manage.GetCodeInfosByTypeName("J28类型");
            var first = codes.Single(x => x.CodeName == "甲");
            manage.ModifyCodeInfo(Form("Id", first.Id, "CodeValue", "A2"));
            Assert.Equal("A2", manage.GetCodeInfo(first.Id).CodeValue);
            // The second code goes first, so after saving, 乙 is expected ahead of 甲.
            manage.OrderCodeInfo(new[] { codes.Single(x => x.CodeName == "乙").Id, first.Id });
            Assert.Equal(new[] { "乙", "甲" }, manage.GetCodeInfosByTypeName("J28类型").Select(x => x.CodeName));
            // After the delete only 乙 remains, which also shows the saved order survives the
            // removal of a row.
            manage.DeleteCodeInfo(first.Id);
            Assert.Equal(new[] { "乙" }, manage.GetCodeInfosByTypeName("J28类型").Select(x => x.CodeName));

            // A renamed type takes its codes along, and its old name reads empty; a used name is refused.
            var second = types.Single(x => x.TypeName == "J28类型二");
            manage.AddCodeInfo(Form("TypeName", "J28类型二", "CodeName", "丙", "CodeValue", "C"));
            // ICodeService is the read side; reading through it shows that changes made via the
            // manage service are visible to other consumers.
            var codeService = Get<ICodeService>();
            Assert.Single(codeService.GetCodeItems("J28类型二"));
            manage.ModifyCodeType(Form("Id", second.Id, "TypeName", "J28类型三"));
            Assert.Equal(new[] { "丙" }, codeService.GetCodeItems("J28类型三").Select(x => x.CodeName));
            Assert.Empty(codeService.GetCodeItems("J28类型二"));
            // Renaming the type back to the name still held by the first type throws
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => manage.ModifyCodeType(Form("Id", second.Id, "TypeName", "J28类型")));

            // Deleting a type is expected to remove its codes as well, so its name then reads
            // empty.
            manage.DeleteCodeType(type.Id);
            Assert.Equal(new[] { "J28类型三" }, manage.GetCodeTypesByAppCode("J28app").Select(x => x.TypeName));
            Assert.Empty(manage.GetCodeInfosByTypeName("J28类型"));
            // A type of the same name in another application keeps the codes of that name.
            manage.AddCodeType(Form("TypeName", "J28同名", "AppCode", "J28app"));
            manage.AddCodeType(Form("TypeName", "J28同名", "AppCode", "J28app2"));
            manage.AddCodeInfo(Form("TypeName", "J28同名", "CodeName", "丁", "CodeValue", "D"));
            // Only the J28app2 type is deleted; the code 丁 survives because J28app still has a
            // type named J28同名.
            manage.DeleteCodeType(manage.GetCodeTypesByAppCode("J28app2").Single().Id);
            Assert.Single(manage.GetCodeInfosByTypeName("J28同名"));
        }

        [Fact]
        public void J28_duplicate_or_missing_names_are_refused()
        {
            var manage = Get<IManageCodeService>();
            // This type is added with no AppCode, and the next line refuses the same name posted
            // with AppCode "Main".
            manage.AddCodeType(Form("TypeName", "J28重复"));
            Assert.Throws<ArgumentException>(() => manage.AddCodeType(Form("TypeName", "J28重复", "AppCode", "Main")));
            Assert.Throws<ArgumentNullException>(() => manage.AddCodeType(Form("AppCode", "J28app")));
            manage.AddCodeInfo(Form("TypeName", "J28重复", "CodeName", "甲", "CodeValue", "A"));
            Assert.Throws<ArgumentException>(() => manage.AddCodeInfo(Form("TypeName", "J28重复", "CodeName", "甲", "CodeValue", "B")));
            // A code with no CodeValue is refused with ArgumentNullException, while a repeated
            // CodeName gets ArgumentException.
            Assert.Throws<ArgumentNullException>(() => manage.AddCodeInfo(Form("TypeName", "J28重复", "CodeName", "乙")));
            // For a missing code id the expected exception is ArgumentException, not the
            // entity-not-found type the other services throw.
            Assert.Throws<ArgumentException>(() => manage.DeleteCodeInfo("-28"));
        }

        [Fact]
        public void J29_working_hours_are_added_modified_copied_to_the_next_year_and_deleted()
        {
            var manage = Get<IManageDaylightConfigService>();
            // All periods share the same day times and differ only in their dates.
            Func<string, string, NameValueCollection> period = (begin, end) => Form("MorningBeginTime", "08:00", "MorningEndTime", "12:00",
                "AfternoonBeginTime", "13:30", "AfternoonEndTime", "17:30", "BeginDate", begin, "EndDate", end);
            manage.AddDaylightConfig(period("2091-05-01", "2091-09-30"));
            var added = manage.GetDayLightConfigsByYear(2091).Single();
            // WorkHours is the sum of both halves in minutes: 08:00 to 12:00 gives 240 and 13:30
            // to 17:30 gives 240, so 480.
            Assert.Equal(new object[] { "08:00", "17:30", "2091-05-01", 480m }, new object[] { added.MorningBeginTime, added.AfternoonEndTime, added.BeginDate, added.WorkHours });

            // Changing the Id and the afternoon end on a full period form updates the stored
            // record rather than adding a new one.
            var changed = period("2091-05-01", "2091-10-07");
            changed["Id"] = added.Id;
            changed["AfternoonEndTime"] = "17:00";
            manage.ModifyDaylightConfig(changed);
            // Ending the afternoon at 17:00 cuts it to 210 minutes, so WorkHours becomes 240 + 210
            // = 450, and the new EndDate is kept.
            Assert.Equal(new object[] { "2091-10-07", 450m }, new object[] { manage.GetDaylightConfig(added.Id).EndDate, manage.GetDaylightConfig(added.Id).WorkHours });

            // Copying into 2092 takes the 2091 period, moves both dates one year on and keeps its
            // times and its 450 minutes.
            manage.UserDayLightFromLastYear(2092);
            var copied = manage.GetDayLightConfigsByYear(2092).Single();
            Assert.Equal(new object[] { "2092-05-01", "2092-10-07", "17:00", 450m }, new object[] { copied.BeginDate, copied.EndDate, copied.AfternoonEndTime, copied.WorkHours });
            Assert.Contains(manage.GetAllDaylightConfigs(), x => x.Id == copied.Id);

            manage.DeleteDaylightConfig(added.Id);
            Assert.Empty(manage.GetDayLightConfigsByYear(2091));
            // A second delete of the same id raises the typed not-found exception.
            Assert.Throws<EntityNotFoundException<RENLAVIK.InfrastructureData.Entity.DaylightConfig>>(() => manage.DeleteDaylightConfig(added.Id));
        }

        [Fact]
        public void J33_holidays_and_weekends_are_added_found_and_deleted()
        {
            var manage = Get<IManageHolidayService>();
            manage.AddHoliDay(Form("Date", "2093-10-01", "DayKind", "J33国庆"));
            Assert.True(manage.IsHoliDay(new DateTime(2093, 10, 1)));
            Assert.False(manage.IsHoliDay(new DateTime(2093, 10, 2)));
            var october = manage.GetHolidays(2093, 10).Single();
            // The Id is the date in ISO form, while Date is stored as comma-separated year, month
            // and day.
            Assert.Equal(new[] { "2093-10-01", "2093,10,1", "J33国庆" }, new[] { october.Id, october.Date, october.DayKind });

            manage.AddHoliDay(Form("Date", "2093-01-03", "DayKind", "J33元旦"));
            // SetWeekend fills the year with weekend entries of kind 双休, and the test expects 103
            // of them for 2093.
            manage.SetWeekend(2093);
            var year = manage.GetHolidays(2093);
            Assert.Equal(103, year.Count(x => x.DayKind == "双休"));
            // The earlier 元旦 entry still counts as a holiday after the weekends are set.
            Assert.True(manage.IsHoliDay(new DateTime(2093, 1, 3)));
            Assert.Contains(manage.GetAdllHolidays(), x => x.DayKind == "J33国庆");

            manage.DeleteHoliDay("2093-10-01");
            Assert.False(manage.IsHoliDay(new DateTime(2093, 10, 1)));
            Assert.Throws<EntityNotFoundException<RENLAVIK.InfrastructureData.Entity.Holiday>>(() => manage.DeleteHoliDay("2093-10-01"));
            // A holiday with no DayKind is refused.
            Assert.Throws<ArgumentNullException>(() => manage.AddHoliDay(Form("Date", "2093-10-02")));
        }

        [Fact]
        public void J32_delegations_are_given_modified_and_ended()
        {
            var manage = Get<IManageEntrustInfoService>();
            // A null end date makes this delegation open-ended, so it stays current.
            manage.Entrust("J32-u1", "J32-u2", "J32-p1", "J32-p2", DateTime.Now.AddDays(-1), null);
            // This one ended half a day ago, so it is not current but is still counted by person
            // below.
            manage.Entrust("J32-u1", "J32-u3", "J32-p1", "J32-p3", DateTime.Now.AddDays(-1), DateTime.Now.AddDays(-0.5));
            var current = manage.GetCurrentEntrustInfos("J32-u2").Single();
            Assert.Equal(new[] { "J32-u1", "J32-u2", "J32-p2" }, new[] { current.FromUserId, current.ToUserId, current.ToPersonId });
            Assert.Single(manage.GetCurrentEntrustInfos("J32-u1"));
            // GetEntrustInfos is keyed by the delegating person and returns past and current
            // delegations alike, giving 2.
            Assert.Equal(2, manage.GetEntrustInfos("J32-p1").Count);

            // Moving the delegation to J32-u4 with an end one day ahead removes it from J32-u2's
            // current list.
            manage.ModifyEntrust(current.Id, 1, "J32-u1", "J32-u4", "J32-p1", "J32-p4", DateTime.Now.AddDays(-1), DateTime.Now.AddDays(1));
            Assert.Empty(manage.GetCurrentEntrustInfos("J32-u2"));
            Assert.Equal("J32-p4", manage.GetCurrentEntrustInfos("J32-u4").Single().ToPersonId);

            // Ending by user id closes every current delegation given by J32-u1.
            manage.EndEnstrust("J32-u1");
            Assert.Empty(manage.GetCurrentEntrustInfos("J32-u1"));
            manage.Entrust("J32-u5", "J32-u6", "J32-p5", "J32-p6", DateTime.Now.AddDays(-1), null);
            // InvalidEnstrust ends a single delegation by its id.
            manage.InvalidEnstrust(manage.GetCurrentEntrustInfos("J32-u5").Single().Id);
            Assert.Empty(manage.GetCurrentEntrustInfos("J32-u6"));
        }

        [Fact]
        public void J39_web_menus_are_added_modified_ordered_and_deleted()
        {
            var manage = Get<IManageWebMenuService>();
            // A menu posted with no SuperId becomes the only root of type J39.
            manage.AddMenu(Form("MenuName", "J39根", "Type", "J39"));
            var root = manage.GetMenus("J39").Single();
            manage.AddMenu(Form("MenuName", "J39甲", "Type", "J39", "SuperId", root.Id.ToString()));
            manage.AddMenu(Form("MenuName", "J39乙", "Type", "J39", "SuperId", root.Id.ToString()));
            Assert.True(manage.ExistsMenuName("J39甲"));
            var children = manage.GetChildrenMenus(root.Id.ToString());
            Assert.Equal(2, children.Count);

            var first = children.Single(x => x.MenuName == "J39甲");
            manage.ModifyMenu(Form("Id", first.Id.ToString(), "MenuName", "J39丙"));
            Assert.Equal("J39丙", manage.GetMenuName(first.Id.ToString()));

            ((ISaveItemOrderService)manage).OrderItem(root.Id.ToString(), new[] { children.Single(x => x.MenuName == "J39乙").Id.ToString(), first.Id.ToString() });
            Assert.Equal(new[] { "J39乙", "J39丙" }, manage.GetChildrenMenus(root.Id.ToString()).Select(x => x.MenuName));

            // A menu that still has children cannot be deleted.
            Assert.Throws<ArgumentException>(() => manage.DeleteMenu(root.Id.ToString()));
            manage.DeleteMenu(first.Id.ToString());
            // GetMenu returns null for a deleted id instead of throwing.
            Assert.Null(manage.GetMenu(first.Id.ToString()));
            Assert.Contains(manage.GetAllMenus(), x => x.MenuName == "J39乙");
        }

        [Fact]
        public void J35_resource_catalogues_are_added_modified_ordered_and_deleted_and_their_resources_uploaded()
        {
            var manage = Get<IManageRightResourceService>();
            // The query returns two rows: root r1, and leaf r2, whose SuperId is r1.
            const string sql = "select 'r1' as Id, 'J35根' as Name, null as SuperId, 1 as OrderNo, '1' as Authorizable union all select 'r2', 'J35叶', 'r1', 2, '1'";
            manage.AddAppResourceDataSource(Form("AppCode", "J35app", "CatalogName", "J35菜单", "RightNameValue", "V=查看,E=编辑", "GetMode", "SQL", "GetMethod", sql, "RightType", "M"));
            manage.AddAppResourceDataSource(Form("AppCode", "J35app", "CatalogName", "J35表单", "RightNameValue", "V=查看", "GetMode", "SQL", "RightType", "F"));
            var menus = manage.GetAppResourceDataSources("J35app").Single(x => x.RightType == "M");
            var forms = manage.GetAppResourceDataSources("J35app").Single(x => x.RightType == "F");
            // RightNameValue is parsed as comma-separated Tag=label pairs, so "V=查看,E=编辑" yields V
            // and E.
            Assert.Equal(new[] { "V:查看", "E:编辑" }, manage.GetPurviews("J35app", "M").Select(x => x.OperationTag + ":" + x.OperationCn));

            manage.ModifyAppResourceDataSource(forms.Id, Form("CatalogName", "J35表单二", "Remark", "35"));
            Assert.Equal(new[] { "J35表单二", "35" }, new[] { manage.GetAppResourceDataSource(forms.Id).CatalogName, manage.GetAppResourceDataSource(forms.Id).Remark });
            manage.OrderAppResourceDataSource(new[] { forms.Id, menus.Id });
            Assert.Equal(new[] { "F", "M" }, manage.GetAppResourceDataSources("J35app").Select(x => x.RightType));

            // GetRemoteResources runs the catalogue's SQL without storing anything.
            Assert.Equal(new[] { "r1", "r2" }, manage.GetRemoteResources(menus.Id).Select(x => x.Id));
            // Uploading stores both rows and returns the number stored.
            Assert.Equal(2, manage.UploadRightResource("J35app", "M"));
            Assert.Equal(new[] { "J35根", "J35叶" }, manage.GetAppResources(menus.Id).Select(x => x.Name));
            // Stored ids carry the RightType as a prefix: type "M" plus "r1" gives "Mr1".
            Assert.Equal("J35叶", manage.GetChildrenAppResources("Mr1").Single().Name);
            Assert.Contains("J35根", manage.GetChildrenAppResources(null).Select(x => x.Name));
            Assert.Equal("J35根", manage.GetAppResource("Mr1").Name);
            // A resource takes the purviews of its catalogue, here V and E.
            Assert.Equal(2, manage.GetPurviews("Mr2").Count);
            // A catalogue that still has uploaded resources cannot be deleted; once they are
            // removed below, the delete succeeds.
            Assert.Throws<SoltetroException>(() => manage.DeleteAppResourceDataSource(menus.Id));

            Assert.Equal(2, manage.DeleteAppResources("Mr1", "Mr2"));
            Assert.Empty(manage.GetAppResources("J35app", new[] { "M" }));
            manage.DeleteAppResourceDataSource(menus.Id);
            Assert.Equal(new[] { forms.Id }, manage.GetAppResourceDataSources("J35app").Select(x => x.Id));
        }

        [Fact]
        public void J35_a_catalogue_needs_its_fields_and_one_type_per_application()
        {
            var manage = Get<IManageRightResourceService>();
            // Each call builds a complete form and then drops one field; the key "" is absent, so
            // catalogue("") keeps every field.
            Func<string, NameValueCollection> catalogue = left => { var form = Form("AppCode", "J35dup", "CatalogName", "J35目录", "RightNameValue", "V=查看", "GetMode", "SQL", "RightType", "M"); form.Remove(left); return form; };
            manage.AddAppResourceDataSource(catalogue(""));
            // A second catalogue with the same AppCode and RightType is refused as an existing
            // entity.
            Assert.Throws<EntityExistsException<RENLAVIK.InfrastructureData.Entity.AppResourceDataSource>>(() => manage.AddAppResourceDataSource(catalogue("")));
            foreach (var field in new[] { "CatalogName", "RightNameValue", "GetMode", "RightType", "AppCode" })
            {
                Assert.Throws<ArgumentNullException>(() => manage.AddAppResourceDataSource(catalogue(field)));
            }
            Assert.Throws<EntityNotFoundException<RENLAVIK.InfrastructureData.Entity.AppResourceDataSource>>(() => manage.GetAppResourceDataSource("-35"));
            // An unknown RightType returns an empty purview list rather than throwing.
            Assert.Empty(manage.GetPurviews("J35dup", "X"));
        }
    }
}
