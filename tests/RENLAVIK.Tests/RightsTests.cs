/*
 * Runs the rights services against the shared test database: roles and their members, rights saved
 * on roles, users and organisations, the search of effective rights, their computation from saved
 * purviews, and the loading of resource catalogues from SQL or a URL. The private helpers build
 * the fixtures the tests share: one district and organisation made lazily on first use, people
 * placed in an organisation's office, and catalogues whose two resources are uploaded under the
 * type X. Each test makes its own roles, users and resources under names carrying its J-number,
 * because the database is created once for the whole run.
 */
using System;
using System.Collections.Specialized;
using System.Configuration;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;
using RENLAVIK.InfrastructureData;
using RENLAVIK.InfrastructureData.Domain.Exception;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration;
using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.PartialInterface;
using TAP.Infrastructure.Dependency;
using TAP.Utility.Exceptions;
using Xunit;
using Role = RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO.Role;
using User = RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO.User;

namespace RENLAVIK.Tests
{
    /// <summary>J17-J21: roles and rights, their search, editing and the subsystem resources.</summary>
    public class RightsTests : DatabaseTest
    {
        /// <summary>
        /// Runs once, on the first read of Org. It adds the district with code 921700 that
        /// NewOrganisation places every organisation in, then makes the J17 organisation, so the
        /// district is added only once however many organisations the tests make.
        /// </summary>
        private static readonly Lazy<string[]> shared = new Lazy<string[]>(() =>
        {
            DependencyContainerFactory.Resolve<IManageDistrictService>().AddDistrict(new NameValueCollection { { "Code", "921700" }, { "Name", "J17区" }, { "Grade", "市级" } });
            return NewOrganisation("J17");
        });

        /// <summary>The organisation the rights tests put their people in, and its office.</summary>
        private static string[] Org => shared.Value;

        private static T Get<T>() => DependencyContainerFactory.Resolve<T>();

        /// <summary>A new organisation in the rights tests' district: its id and the id of its office.</summary>
        private static string[] NewOrganisation(string code)
        {
            var orgId = Get<IManageOrganiseService>().AddOrganise(new NameValueCollection
                { { "DistrictCode", "921700" }, { "OrganiseCode", code }, { "OrganiseName", code + "机构" }, { "Abbr", code }, { "OrganiseNature", "行政" }, { "SuperId", "0" } });
            // AddOrganise is expected to make exactly one department for the new organisation, and
            // Single throws if there are none or several, so the id returned is that one office.
            return new[] { orgId, Get<IDepartmentService>().GetOrganizationDepartments(orgId, DepartmentKind.All).Single().Id };
        }

        /// <summary>A new person in the office of the organisation; returns the user (post) id that rights are held by.</summary>
        private static string NewUser(string loginId, string[] org = null, bool leader = false)
        {
            // Without an org argument the person goes into the shared J17 organisation.
            org = org ?? Org;
            var personId = Get<IManageUserService>().AddPerson(new NameValueCollection
                { { "OrganiseId", org[0] }, { "UserName", loginId }, { "LoginId", loginId }, { "DepartmentId", org[1] }, { "IsLeader", leader ? "1" : "0" } });
            // Right after AddPerson the person has one post, and Single takes its id, which roles
            // and rights are then saved against.
            return Get<IUserService>().GetUserByPersonId(personId).Single().Id;
        }

        /// <summary>A catalogue of resources of type X ("R=读,W=写,D=删") for the app, read from the given source.</summary>
        private static void AddCatalogue(string app, string mode, string method)
        {
            Get<IManageRightResourceService>().AddAppResourceDataSource(new NameValueCollection
                { { "AppCode", app }, { "CatalogName", app + "目录" }, { "RightNameValue", "R=读,W=写,D=删" }, { "GetMode", mode }, { "GetMethod", method }, { "RightType", "X" } });
        }

        /// <summary>The SQL of a catalogue of two resources, {app}1 and {app}2 under it.</summary>
        private static string TwoResources(string app)
        {
            // Builds two rows with the columns the catalogue reader takes (Id, Name, SuperId,
            // OrderNo, Authorizable). For app J21 the rows are J211 with no parent and J212 under
            // J211.
            return string.Format("SELECT '{0}1' AS Id, '一' AS Name, NULL AS SuperId, 1 AS OrderNo, '1' AS Authorizable UNION ALL SELECT '{0}2', '二', '{0}1', 2, '1'", app);
        }

        /// <summary>Uploads the two resources of the app from a SQL catalogue; their ids are "X{app}1" and "X{app}2".</summary>
        private static string[] UploadResources(string app)
        {
            AddCatalogue(app, "SQL", TwoResources(app));
            // UploadRightResource reads the catalogue that AddCatalogue has just added, so the two
            // calls must run in this order.
            Get<IManageRightResourceService>().UploadRightResource(app, "X");
            return new[] { "X" + app + "1", "X" + app + "2" };
        }

        /// <summary>
        /// Statuses per operation tag: 1 grants, -1 refuses and 0 leaves the tag unset. For
        /// example, Purviews(1, -1, 0) is read back in J19 as R granted and W refused, with D
        /// absent.
        /// </summary>
        private static PurviewItem[] Purviews(int read, int write, int delete)
        {
            return new[] { new PurviewItem { OperationTag = "R", Status = read }, new PurviewItem { OperationTag = "W", Status = write }, new PurviewItem { OperationTag = "D", Status = delete } };
        }

        /// <summary>An address on the loopback host of the settings, at a port nothing listens on.</summary>
        private static string FreeUrl()
        {
            var host = ConfigurationManager.AppSettings["LoopbackHost"];
            // Binding to port 0 lets the system pick an unused port, and stopping the listener
            // frees it again. A test can then either listen on that port or leave it closed to get
            // a failed request.
            var listener = new TcpListener(IPAddress.Parse(host), 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return string.Format("http://{0}:{1}/J21/", host, port);
        }

        /// <summary>
        /// Flattens an item into tag and status pairs in stored order, for example R1,W0,D0.
        /// </summary>
        private static string Statuses(ResourcePurviewItem item) => string.Join(",", item.Purviews.Select(x => x.OperationTag + x.Status));

        [Fact]
        public void J17_roles_members_and_rights_are_administered_through_the_service_and_its_facade()
        {
            // rights is resolved from the container, while facade is ResourceRightService built
            // directly. The test mixes the two, so writes through one are read back through
            // either.
            var rights = Get<IResourceRightService>();
            var facade = new ResourceRightService();
            var user = NewUser("J17-a");
            var role = rights.AddRole("J17角色", Org[0], "备注");
            Assert.Equal("J17角色", rights.GetRole(role).RoleName);
            Assert.Equal(role, facade.ModifyRole(role, "J17角色改", Org[0]));
            Assert.Equal("J17机构", facade.GetRole(role).OrganiseName);
            Assert.Equal("J17角色改", facade.GetRole(role).RoleName);

            var roleGroups = Get<IManageRoleGroupService>();
            facade.SaveUserRole(user, role);
            // The second save of the same user and role adds nothing, since the Single below would
            // throw on a duplicate link.
            facade.SaveUserRole(user, role);
            Assert.Equal(user, roleGroups.GetUserRoles(role, null, false).Single().UserId);
            rights.SaveRoleRight(role, "F", "J17doc", "CRED");
            facade.SaveRoleRight(role, "M", "J17menu", "R");
            // The repeated menu right is likewise stored once, so the role holds two rights: the F
            // document and the M menu.
            facade.SaveRoleRight(role, "M", "J17menu", "R");
            Assert.Equal(2, facade.GetRoleAllRights(new[] { role }).Count);
            Assert.Equal("J17menu", rights.GetRoleRights(new[] { role }, new[] { "M" }).Single().ResourceIdValue);
            // The user's rights come through the role. Type and value are joined and sorted, so
            // they read FJ17doc and MJ17menu.
            Assert.Equal(new[] { "FJ17doc", "MJ17menu" }, facade.GetUserAllRights(new[] { user }).Select(x => x.ResourceIdType + x.ResourceIdValue).OrderBy(x => x));
            Assert.Equal("R", facade.GetUserRights(new[] { user }, new[] { "M" }).Single().Purview);
            Assert.Equal(role, facade.GetResourceOwners("J17menu", "M").Single().HostId);
            // The owners of the CRED right on the document resolve, through the role, to the one
            // user.
            Assert.Equal(user, facade.GetResourceOwnedUsers("J17doc", "F", "CRED").Single().Id);
            Assert.Equal(role, facade.GetRoleRightsByBusinessid("J17doc").Single().HostId);

            // The role every user of an organisation holds: new people are given it.
            var org = NewOrganisation("J17O");
            var member = NewUser("J17-o", org);
            // Each organisation has a role held by all its users. A right saved on the
            // organisation goes to that role and reaches the person added above.
            var allUsers = facade.GetRoleForAllOrganiseUsers(org[0]);
            Assert.Equal("机构内一般用户", allUsers.RoleName);
            facade.SaveOrganiseRight(org[0], "M", "J17all", "R");
            Assert.Equal(allUsers.Id, rights.GetResourceOwners("J17all", "M").Single().HostId);
            Assert.Equal(member, facade.GetResourceOwnedUsers("J17all", "M", "R").Single().Id);

            // A Q right on the same resource value is added first. DeleteRoleRightWithResId
            // removes only the M right and DeleteCreateRightByBusinessId removes the F document
            // right, so only Q is left.
            rights.SaveRoleRight(role, "Q", "J17menu", "R");
            facade.DeleteRoleRightWithResId(role, "M", "J17menu");
            facade.DeleteCreateRightByBusinessId("J17doc");
            Assert.Equal("Q", rights.GetRoleAllRights(new[] { role }).Single().ResourceIdType);
            facade.DeleteUserRole(role, user);
            Assert.Empty(roleGroups.GetUserRoles(role, null, false));
            facade.SaveUserRole(user, role);
            facade.SaveRoleRight(role, "M", "J17menu", "R");
            // The user link and the M right are restored first, so the checks after DeleteRoles
            // show that it removes the role together with its rights and its members.
            facade.DeleteRoles(role);
            Assert.Null(rights.GetRole(role));
            Assert.Empty(rights.GetResourceOwners("J17menu", "M"));
            Assert.Empty(roleGroups.GetUserRoles(role, null, false));
        }

        [Fact]
        public void J17_a_department_leader_is_given_the_creator_roles_and_loses_them_to_the_next_leader()
        {
            var rights = Get<IResourceRightService>();
            var role = rights.AddRole("J17创建人", Org[0]);
            // The role gets a STEPTOPOSITION row, written straight to the table, which the leader
            // assertions below rely on. Its CRED right on the form is how its holders are read.
            TestDatabase.Execute("INSERT INTO STEPTOPOSITION (ROLEID, ACTORTYPE) VALUES (:role, 2)", ":role", role);
            rights.SaveRoleRight(role, "F", "J17form", "CRED");

            var first = NewUser("J17-leader1", leader: true);
            // The first leader added in the office is the only holder of the role's right.
            Assert.Equal(new[] { first }, rights.GetResourceOwnedUsers("J17form", "F", "CRED").Select(x => x.Id));
            var second = NewUser("J17-leader2", leader: true);
            // Adding a second leader of the same office moves the right, so the first leader loses
            // it and only the second holds it.
            Assert.Equal(new[] { second }, rights.GetResourceOwnedUsers("J17form", "F", "CRED").Select(x => x.Id));
            // A leader whose first post is elsewhere gets them on his post in the department he leads.
            var dept = Get<IManageDepartmentSerice>().AddDepartment(new NameValueCollection { { "OrganiseId", Org[0] }, { "DepartmentName", "J17科" }, { "DepartmentCode", "17" }, { "DeptKind", "业务部门" } });
            var third = Get<IUserService>().GetUser(NewUser("J17-leader3")).PersonId;
            var post = Get<IManageUserDepartmentService>().AddUserDepartment(new NameValueCollection { { "PersonId", third }, { "OrganiseId", Org[0] }, { "DepartmentId", dept }, { "Duty", "科长" } });
            ManageOrganisationTests.OnOwnThread(() => Get<IManageDepartmentSerice>().SetLeader(dept, third));
            // The third person's first post, in the office, is not a leader post. The post he
            // leads is his new one in J17科, so that post id joins the second leader as a holder,
            // not his first user id.
            Assert.Equal(new[] { second, post }.OrderBy(x => x), rights.GetResourceOwnedUsers("J17form", "F", "CRED").Select(x => x.Id).OrderBy(x => x));
        }

        [Fact]
        public void J17_deletes_of_role_links_and_owners_and_of_a_roles_rights_leave_a_user_with_the_same_id_alone()
        {
            var rights = Get<IResourceRightService>();
            var other = rights.AddRole("J17他角色", Org[0]);
            rights.SaveRoleRight(other, "M", "J17other", "R");
            // Roles and users number from two sequences; brought level, as they come to be in a
            // database in use, the next role and the next user share an id.
            TestDatabase.Execute("UPDATE SEQUENCES SET CURRENTVALUE = (SELECT MAX(CURRENTVALUE) FROM SEQUENCES WHERE SEQUENCENAME IN ('S_ROLES', 'S_USERDEPARTMENT')) WHERE SEQUENCENAME IN ('S_ROLES', 'S_USERDEPARTMENT')");
            var role = rights.AddRole("J17同号", Org[0]);
            var user = NewUser("J17-same");
            // Asserts the premise of the test: the deletes below are checked against a role and a
            // user that share one id.
            Assert.Equal(role, user);
            // The user holds rights only through the other role, and those are what each delete on
            // the same-id role must leave in place.
            rights.SaveUserRole(user, other);
            rights.SaveRoleRight(role, "R", "J17r", "R");
            rights.SaveRoleRight(role, "M", "J17m", "R");

            // Only the role's rights of type R go. Its M right remains, and the user's right
            // through the other role is untouched.
            rights.DeleteRoleRightWithType(role, "R");
            Assert.Equal("MJ17m", rights.GetRoleAllRights(new[] { role }).Select(x => x.ResourceIdType + x.ResourceIdValue).Single());
            Assert.Equal("J17other", rights.GetUserAllRights(new[] { user }).Single().ResourceIdValue);
            // DeleteRoleRights clears every right of the role but leaves the user's link to the
            // other role and its right.
            rights.DeleteRoleRights(role);
            Assert.Empty(rights.GetRoleAllRights(new[] { role }));
            Assert.Equal("J17other", rights.GetUserAllRights(new[] { user }).Single().ResourceIdValue);

            var a = NewUser("J17-b");
            rights.SaveRoleRight(role, "M", "J17m", "R");
            rights.SaveUserRole(a, role);
            rights.SaveUserRole(a, other);
            // With an organisation given, only the role's members there are unlinked. a leaves the
            // role but keeps the other one, so both a and the same-id user still own J17other.
            rights.DeleteRoleUsers(role, Org[0]);
            Assert.Empty(rights.GetResourceOwnedUsers("J17m", "M", "R"));
            Assert.Equal(new[] { user, a }.OrderBy(x => x), rights.GetResourceOwnedUsers("J17other", "M", "R").Select(x => x.Id).OrderBy(x => x));
            // Without an organisation the other role loses all its members, so no one owns
            // J17other.
            rights.DeleteRoleUsers(other);
            Assert.Empty(rights.GetResourceOwnedUsers("J17other", "M", "R"));

            rights.SaveRoleRight(other, "M", "J17owned", "R");
            rights.SaveRoleRight(role, "M", "J17owned", "R");
            // The resource is named by type and value joined, as MJ17owned, and the host kind role
            // removes the right from both roles that hold it.
            rights.DeleteResourceOwner("MJ17owned", "role");
            Assert.Empty(rights.GetResourceOwners("J17owned", "M"));
        }

        [Fact]
        public void J17_bad_ids_and_types_are_refused()
        {
            var rights = Get<IResourceRightService>();
            var facade = new ResourceRightService();
            // An unknown numeric id gives null, while a non-numeric one fails with
            // FormatException.
            Assert.Null(rights.GetRole("999999"));
            Assert.Throws<FormatException>(() => rights.GetRole("J17x"));
            // ModifyRole wraps its failures in SoltetroException: a non-numeric id has an
            // ArgumentOutOfRangeException inside, and an unknown id an EntityNotFoundException for
            // the Role entity.
            Assert.IsType<ArgumentOutOfRangeException>(Assert.Throws<SoltetroException>(() => rights.ModifyRole("J17x", "n", Org[0])).InnerException);
            Assert.IsType<EntityNotFoundException<InfrastructureData.Entity.Role>>(Assert.Throws<SoltetroException>(() => rights.ModifyRole("999999", "n", Org[0])).InnerException);
            // A two-letter resource type is refused with an unwrapped ArgumentOutOfRangeException.
            Assert.Throws<ArgumentOutOfRangeException>(() => rights.SaveRoleRight("999999", "MM", "J17", "R"));
            // An organisation id that matches none gives InvalidOperationException rather than
            // null.
            Assert.Throws<InvalidOperationException>(() => rights.GetRoleForAllOrganiseUsers("J17无此机构"));
            // Saving a department right through the facade is not supported, and the refused call
            // leaves no owner behind.
            Assert.IsType<NotSupportedException>(Assert.Throws<SoltetroException>(() => facade.SaveDepartmentRight(Org[1], "M", "J17dept", "R")).InnerException);
            Assert.Empty(rights.GetResourceOwners("J17dept", "M"));
        }

        [Fact]
        public void J18_effective_rights_are_found_by_user_role_and_resource()
        {
            var res = UploadResources("J18");
            var rights = Get<IResourceRightService>();
            var role = rights.AddRole("J18角色", Org[0]);
            var user = NewUser("J18-a");
            rights.SaveUserRole(user, role);
            // The role holds R on the first resource and the user holds W on the second directly,
            // so the user has one right of his own and two in all.
            Get<IResourcePurviewManager>().SaveRoleRight(role, res[0], Purviews(1, 0, 0));
            Get<IResourcePurviewManager>().SaveUserRight(user, res[1], Purviews(0, 1, 0));

            var search = Get<IResourcePurviewSearch>();
            var found = search.GetUserRights(user);
            Assert.Equal("J18-a", found.UserName);
            Assert.Equal("J17机构", found.OrganiseName);
            Assert.Equal(role, ((Role)found.Inherits.Single()).Id);
            Assert.Equal(res[1], found.SelfResourcePurviews.Single().RightResourceItem.ResId);
            // Computed purviews join the user's own rights with those inherited from the role,
            // giving both resource ids, sorted.
            Assert.Equal(res, found.ComputedResourcePurviews.Select(x => x.RightResourceItem.ResId).OrderBy(x => x));
            // Passing false leaves one computed purview instead of the default call's two.
            Assert.Single(search.GetUserRights(user, false).ComputedResourcePurviews);
            Assert.Equal(2, search.GetUserRights(user).ComputedResourcePurviews.Count);
            // The type and app code filter the result: an app with no resources gives an empty
            // list, while J18 gives both.
            Assert.Empty(search.GetUserRights(user, "X", "J18无").ComputedResourcePurviews);
            Assert.Equal(2, search.GetUserRights(user, "X", "J18").ComputedResourcePurviews.Count);

            var roleRights = search.GetRoleRights(role);
            Assert.Equal("J18角色", roleRights.RoleName);
            // The role's computed purviews hold only the first resource, which is named 一 in the
            // catalogue.
            Assert.Equal("一", roleRights.ComputedResourcePurviews.Single().RightResourceItem.Name);
            Assert.Empty(search.GetRoleRights(role, "X", "J18无").ComputedResourcePurviews);
            Assert.Single(search.GetRoleRights(role).ComputedResourcePurviews);

            // Owners come back as Role or User by what holds the right directly, whereas
            // GetResourceUsers also resolves the role to its user.
            Assert.Equal(role, ((Role)search.GetResourceOwners(res[0]).Single()).Id);
            Assert.Equal(user, ((User)search.GetResourceOwners(res[1]).Single()).Id);
            Assert.Equal(user, search.GetResourceUsers(res[0]).Single().Id);
            // Roles that inherit from each other: the role's users are still found once.
            var other = rights.AddRole("J18他角色", Org[0]);
            // Two Inherit rows make each role inherit from the other, forming a cycle. RESID names
            // the inherited role as ROLE: followed by its id.
            TestDatabase.Execute("INSERT INTO RESOURCEPURVIEW (RPID, RESID, HOSTTYPE, HOSTID, PURVIEW) VALUES ('J18a', :b, 'ROLE', :a, 'Inherit'), ('J18b', :a2, 'ROLE', :b2, 'Inherit')",
                ":b", "ROLE:" + other, ":a", role, ":a2", "ROLE:" + role, ":b2", other);
            // Despite the cycle, the lookup ends and lists the user once.
            Assert.Equal(user, search.GetResourceUsers(res[0]).Single().Id);
            // The user-purview count and page join as Oracle allows ("JOIN b JOIN c ON .. ON .."),
            // which SQLite refuses before it reaches the page's ROWNUM.
            Assert.Contains("near \"ON\"", Assert.ThrowsAny<Exception>(() => search.GetResourceUserPurviewCount(res[0])).Message);
            Assert.Contains("near \"ON\"", Assert.ThrowsAny<Exception>(() => search.GetResourceUserPurview(res[0], 0, 10)).Message);
        }

        [Fact]
        public void J18_unknown_users_and_roles_without_rights_give_null()
        {
            var search = Get<IResourcePurviewSearch>();
            var role = Get<IResourceRightService>().AddRole("J18空角色", Org[0]);
            Assert.Null(search.GetUserRights("J18无此人"));
            // A role that exists but holds no rights also gives null, not an empty result.
            Assert.Null(search.GetRoleRights(role));
            Assert.Empty(search.GetResourceOwners("J18无此资源"));
            Assert.Empty(search.GetResourceUsers("J18无此资源"));
        }

        [Fact]
        public void J19_callers_get_a_users_rights_and_roles_from_both_search_services()
        {
            var res = UploadResources("J19");
            var rights = Get<IResourceRightService>();
            var role = rights.AddRole("J19角色", Org[0]);
            var user = NewUser("J19-a");
            rights.SaveUserRole(user, role);
            // W is set to -1 and D left at 0, so the search reports R as granted, W as refused and
            // D not at all.
            Get<IResourcePurviewManager>().SaveRoleRight(role, res[0], Purviews(1, -1, 0));

            foreach (var name in new[] { null, "SsoRightSearchService" })
            {
                // A null name takes the default registration and the other name the named one;
                // both go through the same assertions.
                var service = name == null ? Get<IRightSearchService>() : DependencyContainerFactory.Resolve<IRightSearchService>(name);
                var right = service.GetUserRights(user).Single();
                // The default service gives the resource id without its type prefix (J191), while
                // the named one gives the stored id XJ191.
                Assert.Equal(name == null ? "J191" : res[0], right.ResourceId);
                Assert.Equal("X", right.ResourceTypeTag);
                Assert.Equal("R:True,W:False", string.Join(",", right.OperationConfigs.Select(x => x.OperationTag + ":" + x.IsAuthorize)));
                Assert.Equal("J19角色", service.GetUserRoles(user).Single().RoleName);
                Assert.Empty(service.GetUserRights("J19无此人"));
                Assert.Empty(service.GetUserRoles("J19无此人"));
            }
        }

        [Fact]
        public void J20_a_users_and_a_roles_saved_rights_compute_to_the_effective_rights()
        {
            var res = UploadResources("J20");
            var rights = Get<IResourceRightService>();
            var manager = Get<IResourcePurviewManager>();
            var role = rights.AddRole("J20角色", Org[0]);
            var user = NewUser("J20-a");
            rights.SaveUserRole(user, role);
            // The user's and the role's purviews on the first resource conflict on every tag. The
            // second resource is saved with R and then set back to all zero.
            manager.SaveUserRight(user, res[0], Purviews(1, -1, 0));
            manager.SaveRoleRight(role, res[0], Purviews(-1, 1, 1));
            manager.SaveUserRight(user, res[1], Purviews(1, 0, 0));
            manager.SaveUserRight(user, res[1], Purviews(0, 0, 0));

            // Zero tags are left out and -1 is written as a minus before the tag, so user (1, -1,
            // 0) reads R-W and role (-1, 1, 1) reads -RWD. The descending sort puts USER first.
            // The second resource has no owner, because its all-zero save left no row.
            Assert.Equal(new[] { "USER:R-W", "ROLE:-RWD" }, rights.GetResourceOwners("J201", "X").Select(x => x.HostType + ":" + x.Purview).OrderByDescending(x => x));
            Assert.Empty(rights.GetResourceOwners("J202", "X"));
            var effective = Get<IResourcePurviewSearch>().GetUserRights(user).ComputedResourcePurviews.Single();
            // Merging tag by tag, -1 wins over 1 and a set value wins over 0. R is 1 and -1,
            // giving -1; W is -1 and 1, giving -1; D is 0 and 1, giving 1.
            Assert.Equal("R-1,W-1,D1", Statuses(effective));
            // Two items for the same resource merge into one, so all-zero and R1 give R1,W0,D0.
            Assert.Equal("R1,W0,D0", Statuses(Get<IResourcePurviewComputer>().Compute(new[]
            {
                new ResourcePurviewItem { RightResourceItem = new UploadRightResourceItem { ResId = "J20" }, Purviews = Purviews(0, 0, 0) },
                new ResourcePurviewItem { RightResourceItem = new UploadRightResourceItem { ResId = "J20" }, Purviews = Purviews(1, 0, 0) },
            }).Single()));
            // A tag inside a longer one (E in EX) is read apart from it.
            Get<IManageRightResourceService>().AddAppResourceDataSource(new NameValueCollection
                { { "AppCode", "J20T" }, { "CatalogName", "J20T目录" }, { "RightNameValue", "E=编辑,EX=导出" }, { "GetMode", "SQL" }, { "GetMethod", TwoResources("J20T") }, { "RightType", "X" } });
            Get<IManageRightResourceService>().UploadRightResource("J20T", "X");
            // E and EX are kept as separate tags, so E reads back as 0 and EX as 1.
            manager.SaveRoleRight(role, "XJ20T1", new[] { new PurviewItem { OperationTag = "E", Status = 0 }, new PurviewItem { OperationTag = "EX", Status = 1 } });
            Assert.Equal("E0,EX1", Statuses(Get<IResourcePurviewSearch>().GetRoleRights(role, "X", "J20T").ComputedResourcePurviews.Single()));
        }

        [Fact]
        public void J20_rights_of_unknown_users_roles_and_resources_are_refused()
        {
            var res = UploadResources("J20E");
            var manager = Get<IResourcePurviewManager>();
            var user = NewUser("J20-e");
            // Each unknown part raises its own entity type: an unknown user gives UserDepartment,
            // an unknown resource AppResource and an unknown role Role.
            Assert.Throws<EntityNotFoundException<InfrastructureData.Entity.UserDepartment>>(() => manager.SaveUserRight("J20无此人", res[0], Purviews(1, 0, 0)));
            Assert.Throws<EntityNotFoundException<InfrastructureData.Entity.AppResource>>(() => manager.SaveUserRight(user, "XJ20无", Purviews(1, 0, 0)));
            Assert.Throws<EntityNotFoundException<Role>>(() => manager.SaveRoleRight("999999", res[0], Purviews(1, 0, 0)));
        }

        [Fact]
        public void J21_subsystem_resources_are_read_from_the_sql_of_a_catalogue_and_uploaded()
        {
            AddCatalogue("J21", "SQL", TwoResources("J21"));
            var manager = Get<IRightResourceManagerService>();
            var manage = Get<IManageRightResourceService>();
            // The remote read returns the catalogue's rows as written, without the type prefix the
            // upload adds.
            Assert.Equal(new[] { "J211", "J212" }, manager.GetRemoteRightResource("J21", "X").Select(x => x.Id));
            // Passing ids uploads only those, here the one resource J212.
            Assert.Equal(1, manager.UploadRightResource("J21", "X", new[] { "J212" }));
            Assert.Equal(1, manage.UploadRightResource("J21", "X", null, true));
            // Each count is what the call returns after the uploads before it. Here the subsystem
            // service reports 0, while the manage service's plain upload next reports 2.
            Assert.Equal(0, manager.UploadRightResource("J21", "X"));
            Assert.Equal(2, manage.UploadRightResource("J21", "X"));
            var uploaded = manage.GetAppResources("J21", new[] { "X" });
            // Uploaded parents get the prefix too. The root has no parent, which shows as nothing
            // after the colon.
            Assert.Equal(new[] { "XJ211:", "XJ212:XJ211" }, uploaded.Select(x => x.Id + ":" + x.SuperId));
            Assert.Equal("二", manage.GetAppResource("XJ212").Name);
        }

        [Fact]
        public void J21_subsystem_resources_are_fetched_as_json_from_the_url_of_a_catalogue()
        {
            var url = FreeUrl();
            // A local HTTP server at the free URL runs on a background task while the listener is
            // listening and answers every request with the same JSON array of one resource.
            using (var listener = new HttpListener())
            {
                listener.Prefixes.Add(url);
                listener.Start();
                Task.Run(() =>
                {
                    while (listener.IsListening)
                    {
                        var context = listener.GetContext();
                        var body = Encoding.UTF8.GetBytes("[{\"Id\":\"u1\",\"Name\":\"网页\",\"OrderNo\":1,\"Authorizable\":\"1\"}]");
                        context.Response.OutputStream.Write(body, 0, body.Length);
                        context.Response.Close();
                    }
                });
                AddCatalogue("J21U", "URL", url);
                var manage = Get<IManageRightResourceService>();
                // The catalogue's id selects it both for the remote read and for the uploaded
                // resources.
                var configId = manage.GetAppResourceDataSources("J21U").Single().Id;
                Assert.Equal("网页", manage.GetRemoteResources(configId).Single().Name);
                // The upload fetches the URL again and stores the one resource.
                Assert.Equal(1, manage.UploadRightResource("J21U", "X"));
                Assert.Equal("网页", manage.GetAppResources(configId).Single().Name);
            }
        }

        [Fact]
        public void J21_missing_catalogues_unreachable_sources_and_nameless_resources_are_refused()
        {
            var manager = Get<IRightResourceManagerService>();
            // An app with no catalogue fails with InvalidOperationException.
            Assert.Throws<InvalidOperationException>(() => manager.UploadRightResource("J21无", "X"));
            // A row with a null Name is refused with an Exception whose message the test matches.
            AddCatalogue("J21E", "SQL", "SELECT 'e1' AS Id, NULL AS Name, NULL AS SuperId, 1 AS OrderNo, '1' AS Authorizable");
            Assert.Contains("Id或Name为空", Assert.Throws<Exception>(() => manager.GetRemoteRightResource("J21E", "X")).Message);
            AddCatalogue("J21F", "URL", FreeUrl());
            // A URL at a free port with nothing listening fails, and the WebException comes
            // wrapped in a plain Exception.
            Assert.IsType<WebException>(Assert.Throws<Exception>(() => manager.GetRemoteRightResource("J21F", "X")).InnerException);
            AddCatalogue("J21G", "FTP", "J21");
            // A GetMode other than SQL or URL fails with a KeyNotFoundException wrapped in a plain
            // Exception.
            Assert.IsType<System.Collections.Generic.KeyNotFoundException>(Assert.Throws<Exception>(() => manager.GetRemoteRightResource("J21G", "X")).InnerException);
        }
    }
}
