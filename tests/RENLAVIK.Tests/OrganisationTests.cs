/*
 * Builds one shared organisation tree through the management services and checks that the read
 * services, the combined organisation service and its facade return what was written. Each OrgData
 * helper resolves a management service from the dependency container, posts a NameValueCollection
 * of fields and returns the new id. Shared runs those helpers lazily, so the first test to read it
 * writes the province, city, departments and two posts, and later tests reuse the same ids. The
 * deletion test and the district test write their own rows under other codes, so the shared tree
 * is left as the other tests expect. The phrase tests order, move, edit and delete per-user
 * phrases and check that unknown ids are refused.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using RENLAVIK.InfrastructureData;
using RENLAVIK.InfrastructureData.Domain.Exception;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.PartialInterface;
using TAP.Infrastructure.Dependency;
using TAP.Persistence;
using Xunit;

namespace RENLAVIK.Tests
{
    /// <summary>Districts, organisations, departments and people written through the management services.</summary>
    public static class OrgData
    {
        /// <summary>
        /// Returns the district id the service gives; J15 compares it with SuperId and child ids.
        /// The abbreviation is the name with 简 appended, which J11 and J15 read back as RegionAbbr
        /// or Abbr. A null property is passed in the collection as a null value.
        /// </summary>
        public static string District(string code, string name, string grade, string property = null)
        {
            return DependencyContainerFactory.Resolve<IManageDistrictService>().AddDistrict(new NameValueCollection
                { { "Code", code }, { "Name", name }, { "Abbr", name + "简" }, { "Grade", grade }, { "Property", property } });
        }

        /// <summary>A 行政 unit; it gets the department 办公室. Without a superior unit it is a root ("0").</summary>
        public static string Organise(string districtCode, string name)
        {
            // Code and name are both set to the given name, and SuperId is always sent as 0. J11
            // still reads the province unit as the city unit's superior, so that link comes from
            // the service, not from this collection.
            return DependencyContainerFactory.Resolve<IManageOrganiseService>().AddOrganise(new NameValueCollection
                { { "DistrictCode", districtCode }, { "OrganiseCode", name }, { "OrganiseName", name }, { "Abbr", name + "简" }, { "OrganiseNature", "行政" }, { "SuperId", "0" } });
        }

        public static string Department(string orgId, string name, string superId = null)
        {
            // Every department gets code 20 and kind 业务部门. When t.Dept is passed as superId, J12
            // reads the new department back as its only child; a null superId is passed in as a
            // null value.
            return DependencyContainerFactory.Resolve<IManageDepartmentSerice>().AddDepartment(new NameValueCollection
                { { "OrganiseId", orgId }, { "DepartmentName", name }, { "DepartmentCode", "20" }, { "DeptKind", "业务部门" }, { "SuperId", superId } });
        }

        /// <summary>Adds a person with one post; gives the post's (user's) id.</summary>
        public static string Person(string orgId, string deptId, string name, bool leader = false)
        {
            // AddPerson returns the person id, but callers need the post id, so the post is looked
            // up afterwards. LoginId is the name too, and the duty is fixed.
            var personId = DependencyContainerFactory.Resolve<IManageUserService>().AddPerson(new NameValueCollection
                { { "OrganiseId", orgId }, { "UserName", name }, { "LoginId", name }, { "DepartmentId", deptId }, { "Duty", "科员" }, { "IsLeader", leader ? "1" : "0" } });
            // The post is found by listing the department's posts and matching PersonId; Single
            // throws if the department holds none or several posts for this person.
            return DependencyContainerFactory.Resolve<IManageUserService>().GetUsersByDepartmentId(deptId).Single(x => x.PersonId == personId).UserId;
        }

        /// <summary>
        /// Province 880000 with city 880100; the province's unit is the city unit's superior. The
        /// city unit has 科 with the sub-department 股; 甲 leads 科, 乙 works in 股.
        /// </summary>
        public static readonly Lazy<OrgData.Tree> Shared = new Lazy<Tree>(() =>
        {
            var t = new Tree();
            // Districts must exist before Organise, which takes their codes, and Dept must exist
            // before SubDept, which names it as superior.
            District("880000", "J11省", "省级");
            District("880100", "J11市", "市级");
            t.Prov = Organise("880000", "J11省厅");
            t.City = Organise("880100", "J11市局");
            t.Dept = Department(t.City, "J12科");
            t.SubDept = Department(t.City, "J12股", t.Dept);
            // Post ids and person ids come from two sequences; one step apart, they differ.
            DbFactory.Instance.GetDbContext().GetSeqNextVal("S_USERDEPARTMENT");
            // IsLeader 1 here is what lets J13 and J14 get 甲 back from
            // GetDepartmentLeader(t.Dept).
            t.Jia = Person(t.City, t.Dept, "J13甲", true);
            t.Yi = Person(t.City, t.SubDept, "J13乙");
            return t;
        });

        public class Tree
        {
            /// <summary>
            /// Holds the ids returned by the helpers: two unit ids, two department ids, and the
            /// post (user) ids of 甲 and 乙, not their person ids.
            /// </summary>
            public string Prov, City, Dept, SubDept, Jia, Yi;
        }
    }

    public class OrganisationTests : DatabaseTest
    {
        private readonly OrgData.Tree t;

        public OrganisationTests()
        {
            // xUnit creates one instance per test, but Value builds the tree only on first use, so
            // every test sees the same ids.
            t = OrgData.Shared.Value;
        }

        [Fact]
        public void J11_organisations_written_through_management_are_read_through_the_cached_service()
        {
            var orgs = DependencyContainerFactory.Resolve<IOrganiseService>();
            var city = orgs.GetOrganization(t.City);
            // The unit read joins in its district: RegionName and RegionAbbr are the 880100
            // district's name and 简 form, and SuperId is the province unit.
            Assert.Equal(new[] { "J11市局", "J11市", "J11市简", "市局", t.Prov }, new[] { city.OrganiseName, city.RegionName, city.RegionAbbr, city.Grade, city.SuperId });
            // With true, the province itself comes first, followed by the city unit.
            Assert.Equal(new[] { t.Prov, t.City }, orgs.GetChildernOrganizations(t.Prov, true).Select(x => x.Id));
            // Ancestors leave out the unit asked about.
            Assert.Equal(new[] { t.Prov }, orgs.GetAncestorOrganizations(t.City).Select(x => x.Id));
            Assert.Equal(new[] { t.City }, orgs.GetOrganisationsByDistrictCode("880100").Select(x => x.Id));
            // Two ids given give two units back.
            Assert.Equal(2, orgs.GetOrganizations(t.Prov, t.City).Count);
            Assert.Contains(orgs.GetRootOrganisations(), x => x.Id == t.Prov);
            Assert.Equal(TreeNodeRelationEnum.Ancestors, orgs.CheckRelationShip(t.Prov, t.City).Relation);
        }

        [Fact]
        public void J12_departments_written_through_management_are_read_through_the_cached_service()
        {
            var depts = DependencyContainerFactory.Resolve<IDepartmentService>();
            var dept = depts.GetDepartment(t.Dept);
            Assert.Equal(new[] { "J12科", "J11市局", t.City }, new[] { dept.DepartmentName, dept.OrganiseName, dept.OrganiseId });
            // 办公室 is the department the unit got when Organise created it, and it is listed ahead
            // of the two added departments.
            Assert.Equal(new[] { "办公室", "J12科", "J12股" }, depts.GetOrganizationDepartments(t.City, DepartmentKind.All).Select(x => x.DepartmentName));
            // Only the direct child comes back.
            Assert.Equal(new[] { t.SubDept }, depts.GetChlidrenDepartments(t.Dept).Select(x => x.Id));
            Assert.Equal(2, depts.GetDepartments(t.Dept, t.SubDept).Count);
        }

        [Fact]
        public void J13_people_and_posts_written_through_management_are_read_through_the_cached_service()
        {
            var users = DependencyContainerFactory.Resolve<IUserService>();
            var jia = users.GetUser(t.Jia);
            Assert.Equal(new[] { "J13甲", "J12科", t.City }, new[] { jia.PersonName, jia.DepartmentName, jia.OrganiseId });
            // The leader is the post written with IsLeader 1.
            Assert.Equal(t.Jia, users.GetDepartmentLeader(t.Dept).Id);
            Assert.Equal(new[] { t.Yi }, users.GetDepartmentUsers(t.SubDept).Select(x => x.Id));
            // Organisation users include posts in sub-departments: 乙 sits in 股 yet is listed under
            // the city unit.
            Assert.Equal(new[] { t.Jia, t.Yi }, users.GetOrganizationUsers(t.City).Select(x => x.Id));
            // The PersonId and AccountId of the post read back each map to the single post 甲
            // holds.
            Assert.Equal(new[] { t.Jia }, users.GetUserByPersonId(jia.PersonId).Select(x => x.Id));
            Assert.Equal(new[] { t.Jia }, users.GetUsersByAccountId(jia.AccountId).Select(x => x.Id));
            Assert.Equal(new[] { t.Jia, t.Yi }, users.GetUsers(t.Jia, t.Yi).Select(x => x.Id));
        }

        [Fact]
        public void J14_the_whole_organisation_service_and_its_facade_answer_as_the_parts()
        {
            // The same checks run against the container's service and a directly constructed
            // OrganizationFullService, so both must answer alike.
            foreach (var full in new IOrganizationFullService[] { DependencyContainerFactory.Resolve<IOrganizationFullService>(), new OrganizationFullService() })
            {
                Assert.Equal("J11市局", full.GetOrganization(t.City).OrganiseName);
                // The cast selects the IOrganiseService overload with explicit extra arguments;
                // with these values the result is still only the province.
                Assert.Equal(new[] { t.Prov }, ((IOrganiseService)full).GetAncestorOrganizations(t.City, false, int.MaxValue, null).Select(x => x.Id));
                Assert.Equal("J12科", full.GetDepartment(t.Dept).DepartmentName);
                Assert.Equal("J13乙", full.GetUser(t.Yi).PersonName);
                Assert.Equal(t.Jia, full.GetDepartmentLeader(t.Dept).Id);
            }
        }

        [Fact]
        public void J11_J13_unknown_and_deleted_records_are_not_found()
        {
            // Writes its own district 861100 with a unit, a department and a leader, so the
            // deletions below leave the shared tree alone.
            OrgData.District("861100", "J11删市", "市级");
            var org = OrgData.Organise("861100", "J11删局");
            var dept = OrgData.Department(org, "J12删科");
            var user = OrgData.Person(org, dept, "J13删", true);
            var full = DependencyContainerFactory.Resolve<IOrganizationFullService>();
            // For a leader post, the department's LeaderId is the person id, not the post id.
            Assert.Equal(full.GetUser(user).PersonId, full.GetDepartment(dept).LeaderId);

            Assert.Null(full.GetOrganization("J11-none"));
            // The named registration DefaultOrganiseService is checked as well as the default
            // resolution.
            Assert.Null(DependencyContainerFactory.Resolve<IOrganiseService>("DefaultOrganiseService").GetOrganization("J11-none"));
            // A unit added without a superior has no ancestors.
            var lone = DependencyContainerFactory.Resolve<IManageOrganiseService>().AddOrganise(new NameValueCollection
                { { "DistrictCode", "861100" }, { "OrganiseCode", "J11独" }, { "OrganiseName", "J11独" }, { "OrganiseNature", "事业" } });
            Assert.Empty(DependencyContainerFactory.Resolve<IOrganiseService>().GetAncestorOrganizations(lone));
            Assert.Null(full.GetDepartment("J12-none"));
            Assert.Null(full.GetUser("J13-none"));
            // An unknown first id surfaces as NullReferenceException; once a unit has been
            // deleted, the same call gives ArgumentException instead.
            Assert.Throws<NullReferenceException>(() => full.CheckRelationShip("J11-none", org));

            var personId = full.GetUser(user).PersonId;
            // DeletePerson takes the person id and the unit id, not the post id.
            DependencyContainerFactory.Resolve<IManageUserService>().DeletePerson(personId, org);
            Assert.Null(full.GetUser(user));
            // The deleted post is hidden from GetUser but still returned when deleted rows are
            // asked for with true.
            Assert.Equal(new[] { user }, DependencyContainerFactory.Resolve<IUserService>().GetUsersWithDeletedByPersonId(personId, true).Select(x => x.Id));
            // Deleting the leader clears the department's LeaderId.
            Assert.Null(DependencyContainerFactory.Resolve<IDepartmentService>().GetDepartment(dept).LeaderId);
            var depts = DependencyContainerFactory.Resolve<IManageDepartmentSerice>();
            depts.DeleteDepartment(dept);
            Assert.Null(full.GetDepartment(dept));
            // The only department left is the 办公室 created with the unit; once it is deleted, the
            // suggested code for an empty prefix starts at 01.
            depts.DeleteDepartment(depts.GetDepartmentsByOrganiseId(org).Single().Id);
            Assert.Equal("01", depts.GetSuggestCode("", org));
            DependencyContainerFactory.Resolve<IManageOrganiseService>().DeleteOrganise(org);
            Assert.Null(full.GetOrganization(org));
            // A deleted unit as the first argument makes CheckRelationShip throw
            // ArgumentException.
            Assert.Throws<ArgumentException>(() => full.CheckRelationShip(org, OrgData.Shared.Value.City));
        }

        [Fact]
        public void J15_districts_written_through_management_are_read_through_the_cached_service_and_facade()
        {
            var prov = OrgData.District("890000", "J15省", "省级");
            var city = OrgData.District("890100", "J15市", "市级");
            // Codes 8900xx keep these districts apart from the shared 88xxxx tree; only the county
            // gets the property 区.
            var county = OrgData.District("890102", "J15区", "县级", "区");
            // Runs the same checks against the container's service and a directly constructed
            // DistrictService.
            foreach (var districts in new IDistrictService[] { DependencyContainerFactory.Resolve<IDistrictService>(), new DistrictService() })
            {
                var c = districts.GetDistrictWithCode("890100");
                // The grade written as 市级 reads back as 市, and SuperId and SuperName point to the
                // province.
                Assert.Equal(new[] { city, "J15市", "J15市简", "市", prov, "J15省" }, new[] { c.Id, c.Name, c.Abbr, c.Grade, c.SuperId, c.SuperName });
                // Children are returned at every depth, so the county comes back under the
                // province along with the city; false leaves the province itself out.
                Assert.Equal(new[] { city, county }, districts.GetChildernDistricts(prov, false).Select(x => x.Id));
                // The last argument filters by property, and only the county has 区.
                Assert.Equal(new[] { county }, districts.GetChildernDistricts(prov, false, int.MaxValue, new[] { "区" }).Select(x => x.Id));
                // With true, the county itself leads the list, followed by the city and then the
                // province.
                Assert.Equal(new[] { county, city, prov }, districts.GetAncestorDistrictsWithCode("890102", true).Select(x => x.Id));
                Assert.Contains(districts.GetRootDistricts(), x => x.Id == prov);
                Assert.Null(districts.GetDistrict("J15-none"));
                Assert.Null(districts.GetDistrictWithCode("J15-none"));
            }
            DependencyContainerFactory.Resolve<IManageDistrictService>().DeleteDistrict(county);
            // A fresh DistrictService no longer finds the deleted county.
            Assert.Null(new DistrictService().GetDistrict(county));
        }

        [Fact]
        public void J16_phrases_are_added_ordered_moved_edited_and_deleted()
        {
            var phrases = DependencyContainerFactory.Resolve<IPhraseInfoService>();
            phrases.AddUserPhraseInfo(t.Jia, "J16-一");
            phrases.AddUserPhraseInfo(t.Jia, "J16-二");
            phrases.AddUserPhraseInfo(t.Yi, "J16-乙的");
            phrases.AddPublicPhraseInfo("J16-公");
            // Looks up a phrase id by its content across 甲's personal and public phrases and 乙's
            // phrases, because the ids passed to ReOrder come from both users.
            Func<string, string> id = content => phrases.GetUserPhraseInfo(t.Jia, PhraseInfoType.Personal | PhraseInfoType.Public).Concat(phrases.GetUserPhraseInfo(t.Yi)).First(x => x.Content == content).Id;
            // Numbers 一 as 1, 乙的 as 2 and 二 as 3, so 甲's phrases start in the order 一, 二.
            phrases.ReOrder(new[] { id("J16-一"), id("J16-乙的"), id("J16-二") }, new[] { 1, 2, 3 });

            // Moves 二 above 一 in 甲's list even though 乙's phrase holds number 2 between them.
            phrases.MoveUp(id("J16-二"));
            // The default read lists only personal phrases, so the public one is absent.
            Assert.Equal(new[] { "J16-二", "J16-一" }, phrases.GetUserPhraseInfo(t.Jia).Select(x => x.Content));
            phrases.MoveDown(id("J16-二"));
            Assert.Equal(new[] { "J16-一", "J16-二" }, phrases.GetUserPhraseInfo(t.Jia).Select(x => x.Content));
            phrases.UpdatePhraseInfo(id("J16-一"), "J16-改");
            phrases.DeletePhraseInfo(id("J16-二"));
            Assert.Equal(new[] { "J16-改" }, phrases.GetUserPhraseInfo(t.Jia).Select(x => x.Content));
            // Asking for Public gives the shared phrase, tagged with its type.
            Assert.Contains(phrases.GetUserPhraseInfo(t.Jia, PhraseInfoType.Public), x => x.Content == "J16-公" && x.PhraseInfoType == PhraseInfoType.Public);
            Assert.Equal(new[] { "J16-乙的" }, phrases.GetUserPhraseInfo(t.Yi).Select(x => x.Content));
        }

        [Fact]
        public void J16_unknown_users_and_phrases_are_refused()
        {
            var phrases = DependencyContainerFactory.Resolve<IPhraseInfoService>();
            // An unknown user id is refused as a missing UserDepartment, the post entity, while
            // unknown phrase ids below are refused as a missing PhraseInfo.
            Assert.Throws<EntityNotFoundException<InfrastructureData.Entity.UserDepartment>>(() => phrases.AddUserPhraseInfo("J16-none", "x"));
            Assert.Throws<EntityNotFoundException<InfrastructureData.Entity.PhraseInfo>>(() => phrases.UpdatePhraseInfo("J16-none", "x"));
            Assert.Throws<EntityNotFoundException<InfrastructureData.Entity.PhraseInfo>>(() => phrases.MoveUp("J16-none"));
            // ReOrder gives ArgumentOutOfRangeException both for an unknown id and, on the next
            // line, for fewer order numbers than ids.
            Assert.Throws<ArgumentOutOfRangeException>(() => phrases.ReOrder(new[] { "J16-none" }, new[] { 1 }));
            Assert.Throws<ArgumentOutOfRangeException>(() => phrases.ReOrder(new[] { "J16-none" }, new int[0]));
            // Deleting an unknown phrase is accepted and throws nothing.
            phrases.DeletePhraseInfo("J16-none");
        }
    }
}
