using System;
using System.Linq;
using System.Runtime.ExceptionServices;
using System.Threading;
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
            var form = Form("Code", code, "Name", job + "区" + code, "Abbr", job + "区", "Grade", grade, "Property", "县");
            if (loginId != null)
            {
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
            var form = Form("DistrictCode", districtCode, "OrganiseCode", job + name, "OrganiseName", job + name, "Abbr", name, "OrganiseNature", nature, "SuperId", superId);
            return Get<IManageOrganiseService>().AddOrganise(form);
        }

        /// <summary>A person with an account, in the department if one is given; returns the person id.</summary>
        internal static string AddPerson(string orgId, string name, string loginId, string deptId = null, string isLeader = "0")
        {
            return InRequest(() => Get<IManageUserService>().AddPerson(Form("OrganiseId", orgId, "UserName", name, "LoginId", loginId, "Idcd", loginId,
                "DepartmentId", deptId, "Duty", "科员", "IsLeader", isLeader)));
        }

        /// <summary>
        /// Runs the call as a caller of its own: outside a web request the services that keep a
        /// unit of work (people, departments) keep one per thread, so a new thread gets a fresh one.
        /// </summary>
        internal static T InRequest<T>(Func<T> call)
        {
            var result = default(T);
            Exception error = null;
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
                ExceptionDispatchInfo.Capture(error).Throw();
            }
            return result;
        }

        internal static void InRequest(Action call)
        {
            InRequest(() => { call(); return 0; });
        }

        internal static string Office(string orgId)
        {
            return Get<IManageDepartmentSerice>().GetDepartmentsByOrganiseId(orgId).Single(x => x.DepartmentName == "办公室").Id;
        }

        [Fact]
        public void J31_districts_with_their_system_manager_are_added_related_modified_ordered_and_disabled()
        {
            var manage = Get<IManageDistrictService>();
            var province = AddDistrict("J31", "980000", "省级", "J31-admin");
            var city = AddDistrict("J31", "980100", "市级");
            var city2 = AddDistrict("J31", "980200", "市级");
            Assert.Equal(province, manage.GetDistrict(city).SuperId);
            Assert.Equal("J31区980000", manage.GetDistrict(city).SuperName);
            Assert.Equal(new[] { city, city2 }, manage.GetChildrenDistrict(province, new[] { "市级" }).Select(x => x.Id).OrderBy(x => x));
            Assert.True(manage.NameIsExists("J31区980100"));
            Assert.True(manage.CodeIsExists("980200"));

            var admin = Get<IManageAccountService>().GetSystemManagerAccounts("980000").Single();
            Assert.Equal(new object[] { "J31-admin", "J31区980000系统管理员", ModelStateEnum.Enable, "1/1" }, new object[] { admin.LoginId, admin.AccountName, admin.Status, admin.MappedAccount });

            Assert.Equal(city, manage.ModifyDistrict(Form("Id", city, "Name", "J31市", "Code", "989999")));
            Assert.Equal(new[] { "J31市", "980100" }, new[] { manage.GetDistrict(city).Name, manage.GetDistrict(city).Code });

            ((ISaveItemOrderService)manage).OrderItem(province, new[] { city2, city });
            Assert.Equal(new[] { city2, city }, manage.GetChildrenDistrict(province).OrderBy(x => x.OrderNo).Select(x => x.Id));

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
            Assert.Throws<ArgumentOutOfRangeException>(() => AddDistrict("J31", "983101"));
            Assert.Throws<ArgumentException>(() => manage.AddDistrict(Form("Code", "983102")));
            Assert.Throws<ArgumentException>(() => manage.AddDistrict(Form("Name", "J31无码")));
            AddOrganise("J31", "983101", "局");
            Assert.Throws<ArgumentException>(() => manage.DeleteDistrict(district));
            Assert.Throws<ArgumentOutOfRangeException>(() => manage.DeleteDistrict("-31"));
        }

        [Fact]
        public void J34_organisations_are_added_with_their_department_modified_ordered_and_disabled()
        {
            var manage = Get<IManageOrganiseService>();
            AddDistrict("J34", "993401");
            var bureau = AddOrganise("J34", "993401", "局");
            var institute = AddOrganise("J34", "993401", "所", "事业", bureau);
            var org = manage.GetOrganise(bureau);
            Assert.Equal(new[] { "J34局", "行政", "县局", "J34区993401", "1" }, new[] { org.OrganiseName, org.OrganiseNature, org.Grade, org.Region, org.Status });
            Assert.Equal(new[] { "办公室" }, Get<IManageDepartmentSerice>().GetDepartmentsByOrganiseId(bureau).Select(x => x.DepartmentName));
            Assert.Equal(new[] { "J34所" }, Get<IManageDepartmentSerice>().GetDepartmentsByOrganiseId(institute).Select(x => x.DepartmentName));
            Assert.Equal(new[] { institute }, manage.GetChildrenOrganise(bureau).Select(x => x.Id));
            Assert.Equal(new[] { bureau, institute }, manage.GetDescendantOrganise(bureau, true).Select(x => x.Id).OrderBy(x => x.Length).ThenBy(x => x));
            Assert.Contains(manage.GetAllOrganises(), x => x.Id == institute);

            manage.ModifyOrganise(Form("Id", institute, "OrganiseName", "J34研究所", "OrganiseCode", "J34所", "OrganiseNature", "事业", "Abbr", "研究所", "Tel", "34"));
            Assert.Equal(new[] { "J34研究所", "34" }, new[] { manage.GetOrganise(institute).OrganiseName, manage.GetOrganise(institute).Tel });
            Assert.Equal("J34研究所", Get<IManageDepartmentSerice>().GetDepartmentsByOrganiseId(institute).Single().DepartmentName);

            ((ISaveItemOrderService)manage).OrderItem("0", new[] { institute, bureau });
            Assert.Equal(new[] { institute, bureau }, manage.GetOrganiseWithDistrictCode("993401").Select(x => x.Id));

            manage.DeleteOrganise(institute);
            Assert.Equal(new[] { bureau }, manage.GetOrganiseWithDistrictCode("993401").Select(x => x.Id));
            Assert.Empty(Get<IManageDepartmentSerice>().GetDepartmentsByOrganiseId(institute));
        }

        [Fact]
        public void J34_an_organisation_needs_a_known_district()
        {
            var manage = Get<IManageOrganiseService>();
            Assert.Throws<SoltetroException>(() => manage.AddOrganise(Form("OrganiseName", "J34无区", "OrganiseNature", "行政")));
            Assert.Throws<SoltetroException>(() => AddOrganise("J34", "993499", "无区局"));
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
            var section = Get<IManageDepartmentSerice>().AddDepartment(Form("OrganiseId", org, "DepartmentName", "J38科", "DepartmentCode", "11", "DeptKind", "业务部门"));
            var li = AddPerson(org, "J38李", "J38-li", office);
            var liUser = manage.GetUserByIdcd("J38-li", org);
            Assert.Equal(new object[] { li, office, "科员", "J38-li", false }, new object[] { liUser.PersonId, liUser.DepartmentId, liUser.Duty, liUser.LoginId, liUser.IsLeader });
            Assert.True(manage.IdcdExists("J38-li", org));
            Assert.Equal("J38李", manage.GetPersonByIdcd(org, "J38-li").UserName);

            // A second post, in the section, beside the one in the office.
            liUser.Mobile = "138";
            liUser.LoginId = "J38-li2";
            InRequest(() => Get<IManageUserService>().ModifyPersonWitdDutys(liUser, new[]
            {
                new UserDepartmentView { UserId = liUser.UserId, PersonId = li, DepartmentId = office, Duty = "科员" },
                new UserDepartmentView { UserId = "", PersonId = li, DepartmentId = section, Duty = "J38兼职", OrganiseId = org }
            }));
            Assert.Equal("J38兼职", manage.GetUsersByDepartmentId(section).Single().Duty);
            Assert.Equal("138", manage.GetUser(liUser.UserId).Mobile);
            Assert.True(Get<IManageAccountService>().LoginIdExists("J38-li2"));

            var zhang = AddPerson(org, "J38张", "J38-zhang", office, "1");
            var zhangUser = manage.GetUserByIdcd("J38-zhang", org);
            Assert.True(zhangUser.IsLeader);
            Assert.Equal(zhang, Get<IManageDepartmentSerice>().GetDepartmentsByOrganiseId(org).Single(x => x.Id == office).LeaderId);
            Assert.Equal(new[] { "J38张" }, manage.GetUserLikeUserName("J38张", org).Select(x => x.UserName));

            InRequest(() => Get<IManageUserService>().ModifyPerson(Form("PersonId", zhang, "Tel", "38", "oldLoginId", "J38-zhang", "LoginId", "J38-zhang", "AccountId", zhangUser.AccountId)));
            Assert.Equal("38", manage.GetUser(zhangUser.UserId).Tel);

            ((ISaveItemOrderService)manage).OrderItem(office, new[] { zhangUser.UserId, liUser.UserId });
            Assert.Equal(new[] { "J38张", "J38李" }, manage.GetUsersByDepartmentId(office).Select(x => x.UserName));

            InRequest(() => Get<IManageUserService>().DeletePerson(zhang, org));
            Assert.Equal(new[] { "J38李", "J38李" }, manage.GetUsersByOrginaseId(org).Select(x => x.UserName));
            Assert.False(Get<IManageAccountService>().LoginIdExists("J38-zhang"));
            Assert.Null(Get<IManageDepartmentSerice>().GetDepartmentsByOrganiseId(org).Single(x => x.Id == office).LeaderId);
        }

        [Fact]
        public void J38_a_person_needs_an_organisation_a_name_and_a_login()
        {
            var manage = Get<IManageUserService>();
            Assert.Throws<ArgumentNullException>(() => manage.AddPerson(Form("UserName", "J38无", "LoginId", "J38-none")));
            Assert.Throws<ArgumentNullException>(() => manage.AddPerson(Form("OrganiseId", "-38", "UserName", "J38无", "LoginId", "")));
            Assert.False(manage.IdcdExists("J38-none", null));
        }
    }
}
