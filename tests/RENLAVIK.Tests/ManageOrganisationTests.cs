/*
 * Tests the system-management services for districts, organisations, departments, people,
 * accounts, roles and posts, using Get and Form from ManageTests for services and forms. The
 * static helpers AddDistrict, AddOrganise and AddPerson build the tree each test needs, from a
 * district code through an organisation to a person with an account; CacheTests uses AddOrganise
 * and OnOwnThread as well. Writes to people and leaders run through OnOwnThread so each gets a
 * fresh per-thread unit of work. Each test works on district codes of its own.
 */
using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
using RENLAVIK.InfrastructureData.Domain.Exception;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using RENLAVIK.InfrastructureData.Enums;
using TAP.Utility.Exceptions;
using Xunit;
using static RENLAVIK.Tests.ManageTests;

namespace RENLAVIK.Tests
{
    /// <summary>The system-management services of districts, organisations, departments, people and roles.</summary>
    public class ManageOrganisationTests : DatabaseTest
    {
        /// <summary>A county district of the given code, named after the job.</summary>
        internal static string AddDistrict(string job, string code, string grade = "县级", string loginId = null)
        {
            // Form takes alternating field names and values. The name is job + "区" + code, so
            // AddDistrict("J31", "980000") gives "J31区980000", which J31 reads back as a
            // superior's name.
            var form = Form("Code", code, "Name", job + "区" + code, "Abbr", job + "区", "Grade", grade, "Property", "县");
            if (loginId != null)
            {
                // With a login id, the district also gets a system-manager account, named after
                // the district.
                form.Add("LoginId", loginId);
            }
            return Get<IManageDistrictService>().AddDistrict(form);
        }

        /// <summary>
        /// An organisation in the district, top-level ("0") unless a superior is given; an
        /// administrative one gets an office department.
        /// </summary>
        internal static string AddOrganise(string job, string districtCode, string name, string nature = "行政", string superId = "0")
        {
            // Code and name are both job + name, so AddOrganise("J34", code, "局") gives "J34局".
            var form = Form("DistrictCode", districtCode, "OrganiseCode", job + name, "OrganiseName", job + name, "Abbr", name, "OrganiseNature", nature, "SuperId", superId);
            return Get<IManageOrganiseService>().AddOrganise(form);
        }

        /// <summary>A person with an account, in the department if one is given; returns the person id.</summary>
        internal static string AddPerson(string orgId, string name, string loginId, string deptId = null, string isLeader = "0")
        {
            // Runs on its own thread because the person service keeps a unit of work per thread.
            // The login id doubles as the Idcd, which GetUserByIdcd later looks people up by.
            return OnOwnThread(() => Get<IManageUserService>().AddPerson(Form("OrganiseId", orgId, "UserName", name, "LoginId", loginId, "Idcd", loginId,
                "DepartmentId", deptId, "Duty", "科员", "IsLeader", isLeader)));
        }

        /// <summary>
        /// Runs the call as a caller of its own: outside a web request the services that keep a
        /// unit of work (people, departments) keep one per thread, so a new thread gets a fresh one.
        /// </summary>
        internal static T OnOwnThread<T>(Func<T> call)
        {
            var result = default(T);
            Exception error = null;
            // The lambda captures the call's result or its exception into locals, which are read
            // only after Join, so the caller sees them on its own thread.
            var thread = new Thread(() =>
            {
                try
                {
                    result = call();
                }
                catch (Exception e)
                {
                    error = e;
                }
            });
            thread.Start();
            thread.Join();
            if (error != null)
            {
                // ExceptionDispatchInfo rethrows the original exception with its stack trace, so
                // an Assert.Throws around OnOwnThread sees the real exception type.
                ExceptionDispatchInfo.Capture(error).Throw();
            }
            return result;
        }

        internal static void OnOwnThread(Action call)
        {
            // Wraps the action in a Func that returns 0, so both overloads run through the same
            // thread logic.
            OnOwnThread(() => { call(); return 0; });
        }

        internal static string Office(string orgId)
        {
            // The office is the department "办公室" that an administrative organisation gets when it
            // is added. Single throws if there is none or more than one.
            return Get<IManageDepartmentSerice>().GetDepartmentsByOrganiseId(orgId).Single(x => x.DepartmentName == "办公室").Id;
        }

        [Fact]
        public void J31_districts_with_their_system_manager_are_added_related_modified_ordered_and_disabled()
        {
            var manage = Get<IManageDistrictService>();
            // No superior is passed for the cities, yet each one's SuperId is the province, so the
            // link comes from the codes (980100 under 980000).
            var province = AddDistrict("J31", "980000", "省级", "J31-admin");
            var city = AddDistrict("J31", "980100", "市级");
            var city2 = AddDistrict("J31", "980200", "市级");
            Assert.Equal(province, manage.GetDistrict(city).SuperId);
            Assert.Equal("J31区980000", manage.GetDistrict(city).SuperName);
            // Both sides are sorted, since the order of the children is not asserted here.
            Assert.Equal(new[] { city, city2 }.OrderBy(x => x), manage.GetChildrenDistrict(province, new[] { "市级" }).Select(x => x.Id).OrderBy(x => x));
            Assert.True(manage.NameIsExists("J31区980100"));
            Assert.True(manage.CodeIsExists("980200"));

            var admin = Get<IManageAccountService>().GetSystemManagerAccounts("980000").Single();
            // The system manager's account is named after the district, e.g. "J31区980000系统管理员",
            // and is enabled.
            Assert.Equal(new object[] { "J31-admin", "J31区980000系统管理员", ModelStateEnum.Enable, "1/1" }, new object[] { admin.LoginId, admin.AccountName, admin.Status, admin.MappedAccount });
            // The system manager, a person of no organisation, is found among people too.
            Assert.Contains(Get<IManageUserService>().GetUserLikeUserName("系统管理员", null), x => x.LoginId == "J31-admin");

            // ModifyDistrict returns the id and changes the name, but the code stays "980100" even
            // though "989999" was passed.
            Assert.Equal(city, manage.ModifyDistrict(Form("Id", city, "Name", "J31市", "Code", "989999")));
            Assert.Equal(new[] { "J31市", "980100" }, new[] { manage.GetDistrict(city).Name, manage.GetDistrict(city).Code });

            ((ISaveItemOrderService)manage).OrderItem(province, new[] { city2, city });
            // OrderItem takes the parent id and the children in the wanted order, and OrderNo then
            // sorts city2 before city.
            Assert.Equal(new[] { city2, city }, manage.GetChildrenDistrict(province).OrderBy(x => x.OrderNo).Select(x => x.Id));

            // Deleting the province also removes its code, its listing, and its system-manager
            // account along with that account's login.
            manage.DeleteDistrict(province);
            Assert.False(manage.CodeIsExists("980000"));
            Assert.DoesNotContain(manage.GetAllDistrict(), x => x.Id == province);
            Assert.Empty(Get<IManageAccountService>().GetSystemManagerAccounts("980000"));
            Assert.False(Get<IManageAccountService>().LoginIdExists("J31-admin"));
        }

        [Fact]
        public void J31_a_district_needs_a_name_and_an_unused_code_and_is_kept_while_it_has_organisations()
        {
            var manage = Get<IManageDistrictService>();
            var district = AddDistrict("J31", "983101");
            // A second district with the same code throws ArgumentOutOfRangeException. A missing
            // name or code throws ArgumentException.
            Assert.Throws<ArgumentOutOfRangeException>(() => AddDistrict("J31", "983101"));
            Assert.Throws<ArgumentException>(() => manage.AddDistrict(Form("Code", "983102")));
            Assert.Throws<ArgumentException>(() => manage.AddDistrict(Form("Name", "J31无码")));
            AddOrganise("J31", "983101", "局");
            // A district that still has an organisation can't be deleted. An unknown id throws
            // ArgumentOutOfRangeException instead.
            Assert.Throws<ArgumentException>(() => manage.DeleteDistrict(district));
            Assert.Throws<ArgumentOutOfRangeException>(() => manage.DeleteDistrict("-31"));
        }

        [Fact]
        public void J34_organisations_are_added_with_their_department_modified_ordered_and_disabled()
        {
            var manage = Get<IManageOrganiseService>();
            AddDistrict("J34", "993401");
            var bureau = AddOrganise("J34", "993401", "局");
            // The institute is a 事业 organisation, with the bureau passed as its superior.
            var institute = AddOrganise("J34", "993401", "所", "事业", bureau);
            var org = manage.GetOrganise(bureau);
            // Region is the district's name, and Status is the string "1".
            Assert.Equal(new[] { "J34局", "行政", "县局", "J34区993401", "1" }, new[] { org.OrganiseName, org.OrganiseNature, org.Grade, org.Region, org.Status });
            // An administrative organisation gets only the office; a 事业 one gets a single
            // department named after itself, as the next line shows.
            Assert.Equal(new[] { "办公室" }, Get<IManageDepartmentSerice>().GetDepartmentsByOrganiseId(bureau).Select(x => x.DepartmentName));
            Assert.Equal(new[] { "J34所" }, Get<IManageDepartmentSerice>().GetDepartmentsByOrganiseId(institute).Select(x => x.DepartmentName));
            Assert.Equal(new[] { institute }, manage.GetChildrenOrganise(bureau).Select(x => x.Id));
            // Ids are sorted by length and then by value to get a fixed order to compare.
            Assert.Equal(new[] { bureau, institute }, manage.GetDescendantOrganise(bureau, true).Select(x => x.Id).OrderBy(x => x.Length).ThenBy(x => x));
            Assert.Contains(manage.GetAllOrganises(), x => x.Id == institute);

            manage.ModifyOrganise(Form("Id", institute, "OrganiseName", "J34研究所", "OrganiseCode", "J34所", "OrganiseNature", "事业", "Abbr", "研究所", "Tel", "34"));
            Assert.Equal(new[] { "J34研究所", "34" }, new[] { manage.GetOrganise(institute).OrganiseName, manage.GetOrganise(institute).Tel });
            // Renaming the institute renames its own department too.
            Assert.Equal("J34研究所", Get<IManageDepartmentSerice>().GetDepartmentsByOrganiseId(institute).Single().DepartmentName);

            ((ISaveItemOrderService)manage).OrderItem("0", new[] { institute, bureau });
            // The order saved under "0" is the order GetOrganiseWithDistrictCode returns, even
            // though the institute has a superior.
            Assert.Equal(new[] { institute, bureau }, manage.GetOrganiseWithDistrictCode("993401").Select(x => x.Id));

            // Deleting a unit puts its units under its own superior.
            var station = AddOrganise("J34", "993401", "站", "事业", institute);
            manage.DeleteOrganise(institute);
            Assert.Equal(bureau, manage.GetOrganise(station).SuperId);
            manage.DeleteOrganise(station);
            // After both deletions only the bureau remains in the district, and the institute's
            // departments are gone.
            Assert.Equal(new[] { bureau }, manage.GetOrganiseWithDistrictCode("993401").Select(x => x.Id));
            Assert.Empty(Get<IManageDepartmentSerice>().GetDepartmentsByOrganiseId(institute));
        }

        [Fact]
        public void J34_an_organisation_needs_a_known_district()
        {
            var manage = Get<IManageOrganiseService>();
            // A missing district code, or one never added such as "993499", throws
            // SoltetroException.
            Assert.Throws<SoltetroException>(() => manage.AddOrganise(Form("OrganiseName", "J34无区", "OrganiseNature", "行政")));
            Assert.Throws<SoltetroException>(() => AddOrganise("J34", "993499", "无区局"));
            // Modifying an unknown organisation returns an empty string, but deleting one throws.
            Assert.Equal(string.Empty, manage.ModifyOrganise(Form("Id", "-34", "OrganiseName", "J34无")));
            Assert.Throws<SoltetroException>(() => manage.DeleteOrganise("-34"));
        }

        [Fact]
        public void J38_people_are_added_with_account_and_posts_modified_ordered_and_disabled()
        {
            var manage = Get<IManageUserService>();
            AddDistrict("J38", "993801");
            var org = AddOrganise("J38", "993801", "局");
            var office = Office(org);
            // A second department, to hold a second post later.
            var section = Get<IManageDepartmentSerice>().AddDepartment(Form("OrganiseId", org, "DepartmentName", "J38科", "DepartmentCode", "11", "DeptKind", "业务部门"));
            var li = AddPerson(org, "J38李", "J38-li", office);
            var liUser = manage.GetUserByIdcd("J38-li", org);
            // isLeader "0" gives IsLeader false, and the person's post is in the office with the
            // duty AddPerson sets.
            Assert.Equal(new object[] { li, office, "科员", "J38-li", false }, new object[] { liUser.PersonId, liUser.DepartmentId, liUser.Duty, liUser.LoginId, liUser.IsLeader });
            Assert.True(manage.IdcdExists("J38-li", org));
            var person = manage.GetPersonByIdcd(org, "J38-li");
            Assert.Equal(new[] { "J38李", li }, new[] { person.UserName, person.PersonId });

            // A second post, in the section, beside the one in the office.
            liUser.Mobile = "138";
            liUser.LoginId = "J38-li2";
            // The first entry keeps the office post under its existing UserId. The second, with an
            // empty UserId, becomes a new post in the section. The view's new mobile and login are
            // saved along with them.
            OnOwnThread(() => Get<IManageUserService>().ModifyPersonWitdDutys(liUser, new[]
            {
                new UserDepartmentView { UserId = liUser.UserId, PersonId = li, DepartmentId = office, Duty = "科员" },
                new UserDepartmentView { UserId = "", PersonId = li, DepartmentId = section, Duty = "J38兼职", OrganiseId = org }
            }));
            Assert.Equal("J38兼职", manage.GetUsersByDepartmentId(section).Single().Duty);
            Assert.Equal("138", manage.GetUser(liUser.UserId).Mobile);
            Assert.True(Get<IManageAccountService>().LoginIdExists("J38-li2"));

            // isLeader "1" makes zhang a leader and sets the office's LeaderId to his person id.
            var zhang = AddPerson(org, "J38张", "J38-zhang", office, "1");
            var zhangUser = manage.GetUserByIdcd("J38-zhang", org);
            Assert.True(zhangUser.IsLeader);
            Assert.Equal(zhang, Get<IManageDepartmentSerice>().GetDepartmentsByOrganiseId(org).Single(x => x.Id == office).LeaderId);
            Assert.Equal(new[] { "J38张" }, manage.GetUserLikeUserName("J38张", org).Select(x => x.UserName));

            // ModifyPerson gets the old and the new login id (the same here) and the account id,
            // together with the new phone.
            OnOwnThread(() => Get<IManageUserService>().ModifyPerson(Form("PersonId", zhang, "Tel", "38", "oldLoginId", "J38-zhang", "LoginId", "J38-zhang", "AccountId", zhangUser.AccountId)));
            Assert.Equal("38", manage.GetUser(zhangUser.UserId).Tel);

            ((ISaveItemOrderService)manage).OrderItem(office, new[] { zhangUser.UserId, liUser.UserId });
            // Posts in the office are ordered by user id, zhang before li.
            Assert.Equal(new[] { "J38张", "J38李" }, manage.GetUsersByDepartmentId(office).Select(x => x.UserName));

            OnOwnThread(() => Get<IManageUserService>().DeletePerson(zhang, org));
            // With zhang deleted, the organisation lists li twice, one row for each post. Zhang's
            // login is gone, and the office has no leader.
            Assert.Equal(new[] { "J38李", "J38李" }, manage.GetUsersByOrginaseId(org).Select(x => x.UserName));
            Assert.False(Get<IManageAccountService>().LoginIdExists("J38-zhang"));
            Assert.Null(Get<IManageDepartmentSerice>().GetDepartmentsByOrganiseId(org).Single(x => x.Id == office).LeaderId);
        }

        [Fact]
        public void J38_a_person_needs_an_organisation_a_name_and_a_login()
        {
            var manage = Get<IManageUserService>();
            // A missing OrganiseId, or an empty LoginId, throws ArgumentNullException, and a
            // failed add leaves no such Idcd behind.
            Assert.Throws<ArgumentNullException>(() => manage.AddPerson(Form("UserName", "J38无", "LoginId", "J38-none")));
            Assert.Throws<ArgumentNullException>(() => manage.AddPerson(Form("OrganiseId", "-38", "UserName", "J38无", "LoginId", "")));
            Assert.False(manage.IdcdExists("J38-none", null));
        }

        [Fact]
        public void J30_departments_are_added_modified_ordered_led_turned_into_organisations_and_back_and_disabled()
        {
            var manage = Get<IManageDepartmentSerice>();
            AddDistrict("J30", "993001");
            var org = AddOrganise("J30", "993001", "局");
            var office = Office(org);
            var section = manage.AddDepartment(Form("OrganiseId", org, "DepartmentName", "J30科", "DepartmentCode", "11", "DeptKind", "业务部门", "Abbr", "科"));
            // Departments are listed in the order they were added, the office first.
            Assert.Equal(new[] { "办公室", "J30科" }, manage.GetDepartmentsByOrganiseId(org).Select(x => x.DepartmentName));
            Assert.Equal(section, manage.ModifyDepartment(Form("Id", section, "DepartmentName", "J30业务科", "DepartmentCode", "11", "Tel", "30")));
            var modified = manage.GetDepartmentsByOrganiseId(org).Single(x => x.Id == section);
            Assert.Equal(new[] { "J30业务科", "11", "30" }, new[] { modified.DepartmentName, modified.DepartmentCode, modified.Tel });
            Assert.Empty(modified.DepartmentBusinesses);
            // A taken code "11" gives "12", an unused "20" comes back as it is, and an empty code
            // also gives "12".
            Assert.Equal(new[] { "12", "20", "12" }, new[] { manage.GetSuggestCode("11", org), manage.GetSuggestCode("20", org), manage.GetSuggestCode("", org) });

            // Called directly on the department service, without the ISaveItemOrderService cast
            // used for the others.
            manage.OrderItem(org, new[] { section, office });
            Assert.Equal(new[] { section, office }, manage.GetDepartmentsByOrganiseId(org).Select(x => x.Id));

            var wang = AddPerson(org, "J30王", "J30-wang", section);
            OnOwnThread(() => Get<IManageDepartmentSerice>().SetLeader(section, wang));
            var led = manage.GetDepartmentsByOrganiseId(org).Single(x => x.Id == section);
            Assert.Equal(new[] { wang, "J30王" }, new[] { led.LeaderId, led.LeaderName });

            // The section becomes a 事业 organisation under org, in org's district. It keeps the
            // section as its own department, of kind "直属单位", and the section's people move into
            // it.
            manage.ChangeDepartmentIntoOrganise(Form("OrganiseCode", "J30所", "OrganiseName", "J30所", "Abbr", "所"), section, org);
            var institute = Get<IManageOrganiseService>().GetChildrenOrganise(org).Single();
            Assert.Equal(new[] { "J30所", "事业", "993001" }, new[] { institute.OrganiseName, institute.OrganiseNature, institute.RegionCode });
            Assert.Equal("直属单位", manage.GetDepartmentsByOrganiseId(institute.Id).Single(x => x.Id == section).DeptKind);
            Assert.Equal(institute.Id, Get<IManageUserService>().GetUserByIdcd("J30-wang", institute.Id).OrganiseId);

            // Turning it back removes the organisation. The department returns to org with the
            // DeptKind from the form, and its people return to org.
            manage.ChangeOrganiseIntoDepartment(Form("DeptKind", "业务部门"), institute.Id, org);
            Assert.Null(Get<IManageOrganiseService>().GetOrganise(institute.Id));
            Assert.Equal("业务部门", manage.GetDepartmentsByOrganiseId(org).Single(x => x.Id == section).DeptKind);
            Assert.Equal(org, Get<IManageUserService>().GetUserByIdcd("J30-wang", org).OrganiseId);

            manage.DeleteDepartment(section);
            Assert.Equal(new[] { office }, manage.GetDepartmentsByOrganiseId(org).Select(x => x.Id));
            // Deleting the department also leaves no users listed in it.
            Assert.Empty(Get<IManageUserService>().GetUsersByDepartmentId(section));
        }

        [Fact]
        public void J30_departments_and_organisations_are_turned_only_of_the_right_kind()
        {
            var manage = Get<IManageDepartmentSerice>();
            AddDistrict("J30", "993002");
            var org = AddOrganise("J30", "993002", "局");
            var institute = AddOrganise("J30", "993002", "所", "事业", org);
            var direct = manage.GetDepartmentsByOrganiseId(institute).Single().Id;
            var form = Form("OrganiseCode", "J30站", "OrganiseName", "J30站", "Abbr", "站");
            // A 事业 unit's own department can't be turned into an organisation, and neither can the
            // office; both throw InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => manage.ChangeDepartmentIntoOrganise(form, direct, org));
            Assert.Throws<InvalidOperationException>(() => manage.ChangeDepartmentIntoOrganise(Form("OrganiseName", "J30站"), Office(org), org));
            // Turning an organisation into a department under "0" throws
            // ArgumentOutOfRangeException; under itself it throws InvalidOperationException.
            Assert.Throws<ArgumentOutOfRangeException>(() => manage.ChangeOrganiseIntoDepartment(Form(), org, "0"));
            Assert.Throws<InvalidOperationException>(() => manage.ChangeOrganiseIntoDepartment(Form(), institute, institute));
            // An unknown department gives an empty string on modify, but throws on delete.
            Assert.Equal(string.Empty, manage.ModifyDepartment(Form("Id", "-30")));
            Assert.Throws<SoltetroException>(() => manage.DeleteDepartment("-30"));
        }

        [Fact]
        public void J26_accounts_are_added_listed_modified_disabled_reset_and_deleted()
        {
            var manage = Get<IManageAccountService>();
            AddDistrict("J26", "992601");
            var org = AddOrganise("J26", "992601", "局");
            AddPerson(org, "J26孙", "J26-sun", Office(org));
            var user = Get<IManageUserService>().GetUserByIdcd("J26-sun", org).UserId;
            // AddPerson made exactly one account for the person, which is found through the user
            // id.
            var account = manage.GetUserAccounts(user).Single();
            Assert.Equal(new object[] { "J26-sun", "J26孙", ModelStateEnum.Enable, "1/1" }, new object[] { account.LoginId, account.AccountName, account.Status, account.MappedAccount });
            // New accounts start on TestDatabase.InitialPassword.
            Assert.True(manage.CheckPassowrd("J26-sun", TestDatabase.InitialPassword));

            manage.ModifyAccount(account.Id, Form("AccountName", "J26孙二"));
            manage.ChangePassword("J26-sun", "J26pw");
            Assert.True(manage.CheckPassowrd("J26-sun", "J26pw"));
            // Both resets, by login and by account id, go back to the initial password.
            manage.ResetPasswordByLoginId("J26-sun");
            Assert.True(manage.CheckPassowrd("J26-sun", TestDatabase.InitialPassword));
            manage.SetAccountStatus(account.Id, 0);
            Assert.Equal(new object[] { "J26孙二", ModelStateEnum.Disable }, new object[] { manage.GetUserAccounts(user).Single().AccountName, manage.GetUserAccounts(user).Single().Status });
            // For a disabled account, CheckPassowrd throws SoltetroException rather than returning
            // false.
            Assert.Throws<SoltetroException>(() => manage.CheckPassowrd("J26-sun", TestDatabase.InitialPassword));
            manage.SetAccountStatus(account.Id, 1);
            manage.ChangePassword("J26-sun", "J26pw");
            manage.ResetPassword(account.Id);
            Assert.True(manage.CheckPassowrd("J26-sun", TestDatabase.InitialPassword));

            // A login id is given back unchanged to the account that holds it; anyone else gets a
            // different one that starts with it.
            Assert.Equal("J26-sun", manage.GetSuggestLoginId(account.Id, "J26-sun"));
            Assert.StartsWith("J26-sun", manage.GetSuggestLoginId("", "J26-sun"));
            Assert.NotEqual("J26-sun", manage.GetSuggestLoginId("", "J26-sun"));
            manage.DeleteAccount(account.Id);
            Assert.False(manage.LoginIdExists("J26-sun"));

            manage.AddAccount(Form("AccountName", "J26管理员", "LoginId", "J26-admin", "Password", "J26pw"));
            manage.CreateUserAccount(Form("UserName", "J26周", "LoginId", "J26-zhou", "OrganiseId", org, "UserId", user));
            // AddAccount keeps the password it is given; CreateUserAccount, given none, uses the
            // initial one.
            Assert.True(manage.CheckPassowrd("J26-admin", "J26pw"));
            Assert.True(manage.CheckPassowrd("J26-zhou", TestDatabase.InitialPassword));
        }

        [Fact]
        public void J26_an_account_needs_a_name_and_an_unused_login()
        {
            var manage = Get<IManageAccountService>();
            manage.AddAccount(Form("AccountName", "J26甲", "LoginId", "J26-jia"));
            // A login already in use throws, and so does a missing name or a missing login.
            Assert.Throws<SoltetroException>(() => manage.AddAccount(Form("AccountName", "J26乙", "LoginId", "J26-jia")));
            Assert.Throws<SoltetroException>(() => manage.AddAccount(Form("LoginId", "J26-yi")));
            Assert.Throws<SoltetroException>(() => manage.AddAccount(Form("AccountName", "J26乙")));
            Assert.Throws<SoltetroException>(() => manage.CreateUserAccount(Form("UserName", "J26乙", "LoginId", "J26-jia", "OrganiseId", "1", "UserId", "1")));
            // CreateUserAccount throws SoltetroException without an OrganiseId, but
            // ArgumentNullException without a UserId.
            Assert.Throws<SoltetroException>(() => manage.CreateUserAccount(Form("UserName", "J26乙", "LoginId", "J26-yi", "UserId", "1")));
            Assert.Throws<ArgumentNullException>(() => manage.CreateUserAccount(Form("UserName", "J26乙", "LoginId", "J26-yi", "OrganiseId", "1")));
            // An unknown account id or login id throws SoltetroException.
            Assert.Throws<SoltetroException>(() => manage.SetAccountStatus("-26", 1));
            Assert.Throws<SoltetroException>(() => manage.ResetPasswordByLoginId("J26-none"));
        }

        [Fact]
        public void J36_roles_and_their_members_are_added_modified_ordered_and_deleted()
        {
            var manage = Get<IManageRoleGroupService>();
            AddDistrict("J36", "993601");
            var org = AddOrganise("J36", "993601", "局");
            manage.AddRole(Form("OrganiseId", org, "RoleName", "J36科员岗", "RoleTypeId", "-1", "Remark", "36"));
            manage.AddRole(Form("OrganiseId", org, "RoleName", "J36主任岗", "RoleTypeId", "-1"));
            // OrganiseId "0" makes a global role, listed by GetGlobalRoles and not among org's
            // roles.
            manage.AddRole(Form("OrganiseId", "0", "RoleName", "J36全局岗"));
            var roles = manage.GetRolesByOrganiseId(org);
            // An organisation starts with its own role "机构内一般用户", listed before the roles added to
            // it.
            Assert.Equal(new[] { "机构内一般用户", "J36科员岗", "J36主任岗" }, roles.Select(x => x.RoleName));
            Assert.Equal("临时", roles[0].RoleTypeName);
            Assert.Contains(manage.GetGlobalRoles(), x => x.RoleName == "J36全局岗");
            Assert.Equal(new[] { "系统管理员", "单位管理员", "临时" }, manage.GetRoleTypes().Select(x => x.Name).Take(3));

            manage.ModifyRole(Form("Id", roles[1].Id, "RoleName", "J36科员"));
            // OrderRoles takes all the role ids in their new order.
            manage.OrderRoles(new[] { roles[2].Id, roles[1].Id, roles[0].Id });
            Assert.Equal(new[] { "J36主任岗", "J36科员", "机构内一般用户" }, manage.GetRolesByOrganiseId(org).Select(x => x.RoleName));

            AddPerson(org, "J36吴", "J36-wu", Office(org));
            var user = Get<IManageUserService>().GetUserByIdcd("J36-wu", org).UserId;
            // SaveUserRole takes organisation ids, user ids and the role id; here it gets one user
            // and no organisation.
            manage.SaveUserRole(new string[0], new[] { user }, roles[2].Id);
            var member = manage.GetUserRoles(roles[2].Id, org, false).Single();
            Assert.Equal(new[] { user, "J36吴", "科员" }, new[] { member.UserId, member.UserName, member.Duty });
            // Members are filtered by organisation, so a new, empty organisation gives none.
            Assert.Empty(manage.GetUserRoles(roles[2].Id, AddOrganise("J36", "993601", "空局"), false));
            manage.DeleteUserRoles(new[] { member.Id });
            Assert.Empty(manage.GetUserRoles(roles[2].Id, org, false));
            manage.SaveUserRole(new[] { org }, new[] { user }, roles[2].Id);
            manage.SaveUserRole(new[] { org }, new string[0], roles[2].Id);
            // Saving org with no users after saving org with the user leaves the role with no
            // members, even without an organisation filter (null).
            Assert.Empty(manage.GetUserRoles(roles[2].Id, null, false));

            // A post the person no longer holds leaves the role's members.
            var wu = Get<IManageUserService>().GetUserByIdcd("J36-wu", org);
            var section = Get<IManageDepartmentSerice>().AddDepartment(Form("OrganiseId", org, "DepartmentName", "J36科", "DepartmentCode", "11", "DeptKind", "业务部门"));
            // A second post, in the section, which also makes it a member of the default role.
            var second = Get<IManageUserDepartmentService>().AddUserDepartment(Form("PersonId", wu.PersonId, "OrganiseId", org, "DepartmentId", section, "Duty", "J36兼职"));
            OnOwnThread(() => Get<IManageUserService>().ModifyPersonWitdDutys(wu, new[] { new UserDepartmentView { UserId = user, PersonId = wu.PersonId, DepartmentId = Office(org), Duty = "科员" } }));
            // After the section post is dropped, the default role (roles[0], read before the
            // reorder) keeps only the office post's user id.
            Assert.Equal(new[] { user }, manage.GetUserRoles(roles[0].Id, null, false).Select(x => x.UserId));

            manage.DeleteRole(roles[1].Id);
            Assert.Equal(new[] { "J36主任岗", "机构内一般用户" }, manage.GetRolesByOrganiseId(org).Select(x => x.RoleName));
        }

        [Fact]
        public void J36_a_role_name_is_unique_in_its_organisation_and_a_role_must_exist()
        {
            var manage = Get<IManageRoleGroupService>();
            manage.AddRole(Form("OrganiseId", "J36-org", "RoleName", "J36岗"));
            // The same name is allowed in two organisations; a third add in the first one throws
            // EntityExistsException.
            manage.AddRole(Form("OrganiseId", "J36-org2", "RoleName", "J36岗"));
            Assert.Throws<EntityExistsException<RENLAVIK.InfrastructureData.Entity.Role>>(() => manage.AddRole(Form("OrganiseId", "J36-org", "RoleName", "J36岗")));
            // ModifyRole without an Id throws ArgumentNullException. An unknown id throws
            // EntityNotFoundException on modify and on delete.
            Assert.Throws<ArgumentNullException>(() => manage.ModifyRole(Form("RoleName", "J36岗")));
            Assert.Throws<EntityNotFoundException<RENLAVIK.InfrastructureData.Entity.Role>>(() => manage.ModifyRole(Form("Id", "-36")));
            Assert.Throws<EntityNotFoundException<RENLAVIK.InfrastructureData.Entity.Role>>(() => manage.DeleteRole("-36"));
        }

        [Fact]
        public void J37_posts_are_added_modified_ordered_and_retired()
        {
            var manage = Get<IManageUserDepartmentService>();
            AddDistrict("J37", "993701");
            var org = AddOrganise("J37", "993701", "局");
            var office = Office(org);
            var section = Get<IManageDepartmentSerice>().AddDepartment(Form("OrganiseId", org, "DepartmentName", "J37科", "DepartmentCode", "11", "DeptKind", "业务部门"));
            // Zhao is added with no department; his office post is added below.
            var zhao = AddPerson(org, "J37赵", "J37-zhao");
            AddPerson(org, "J37钱", "J37-qian", office);
            // AddUserDepartment returns the new post's user id, and the post joins the
            // organisation's default role, the first one in GetRolesByOrganiseId.
            var post = manage.AddUserDepartment(Form("PersonId", zhao, "OrganiseId", org, "DepartmentId", office, "Duty", "J37主任", "IsLeader", "1", "Title", "J37"));
            var added = manage.GetEnableUserDeparmentByPersonId(zhao).Single(x => x.DepartmentId == office);
            Assert.Equal(new object[] { post, "办公室", "J37主任", "J37", 1 }, new object[] { added.UserId, added.DepartmentName, added.Duty, added.Title, added.IsLeader });
            Assert.Contains(Get<IManageRoleGroupService>().GetUserRoles(Get<IManageRoleGroupService>().GetRolesByOrganiseId(org)[0].Id, org, false), x => x.UserId == post);

            var qian = Get<IManageUserService>().GetUserByIdcd("J37-qian", org).UserId;
            ((ISaveItemOrderService)manage).OrderItem(office, new[] { post, qian });
            // Posts are ordered by their user ids, so zhao's post comes before qian's.
            Assert.Equal(new[] { "J37赵", "J37钱" }, Get<IManageUserService>().GetUsersByDepartmentId(office).Select(x => x.UserName));

            // ModifyUserDepartment returns the post id. Moving the post with IsLeader "1" makes
            // zhao the section's leader, as the check after the next write shows.
            Assert.Equal(post, manage.ModifyUserDepartment(Form("UserId", post, "DepartmentId", section, "Duty", "J37科长", "IsLeader", "1", "Mobile", "137")));
            var moved = manage.GetEnableUserDeparmentByPersonId(zhao).Single(x => x.UserId == post);
            Assert.Equal(new object[] { section, "J37科长", "137", 1 }, new object[] { moved.DepartmentId, moved.Duty, moved.Mobile, moved.IsLeader });
            // Another person's post moved into the section, not as its leader, leaves its leader.
            manage.ModifyUserDepartment(Form("UserId", qian, "DepartmentId", section, "Duty", "J37科员", "IsLeader", "0"));
            Assert.Equal(zhao, Get<IManageDepartmentSerice>().GetDepartmentsByOrganiseId(org).Single(x => x.Id == section).LeaderId);

            // Deleting qian's post keeps zhao as leader; deleting zhao's own post clears the
            // leader.
            manage.DeleteUserDepartment(qian);
            Assert.Equal(zhao, Get<IManageDepartmentSerice>().GetDepartmentsByOrganiseId(org).Single(x => x.Id == section).LeaderId);
            manage.DeleteUserDepartment(post);
            Assert.DoesNotContain(manage.GetEnableUserDeparmentByPersonId(zhao), x => x.UserId == post);
            Assert.Null(Get<IManageDepartmentSerice>().GetDepartmentsByOrganiseId(org).Single(x => x.Id == section).LeaderId);
        }

        [Fact]
        public void J37_a_person_holds_one_post_per_department()
        {
            var manage = Get<IManageUserDepartmentService>();
            AddDistrict("J37", "993702");
            var org = AddOrganise("J37", "993702", "局");
            var li = AddPerson(org, "J37李", "J37-li", Office(org));
            // A second post in the same department for the same person throws. Assert.Throws needs
            // exactly Exception, not a subtype.
            Assert.Throws<Exception>(() => manage.AddUserDepartment(Form("PersonId", li, "OrganiseId", org, "DepartmentId", Office(org), "Duty", "J37")));
            // An unknown post gives an empty string on modify, but throws SoltetroException on
            // delete.
            Assert.Equal(string.Empty, manage.ModifyUserDepartment(Form("UserId", "-37", "DepartmentId", Office(org))));
            Assert.Throws<SoltetroException>(() => manage.DeleteUserDepartment("-37"));
        }
    }
}
