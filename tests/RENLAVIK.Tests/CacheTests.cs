/*
 * Checks that system-management writes are seen by the cached reads that follow them, and checks
 * each cache provider on its own. CacheTests builds data with OrgData and resolves services from
 * DependencyContainerFactory. It reads a value, writes it through an IManage* service, then reads
 * it again and expects the new value. RedisServer is a class fixture that makes sure a
 * redis-server answers at the configured address before CacheProviderTests runs, and starts one
 * only when nothing answers there. CacheProviderTests runs one scenario against the memory and
 * Redis providers and checks that the null provider keeps nothing.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Configuration;
using System.Diagnostics;
using System.Linq;
using System.Net.Sockets;
using System.Runtime.Caching;
using System.Threading;
using RENLAVIK.InfrastructureData;
using RENLAVIK.InfrastructureData.Cache;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.PartialInterface;
using TAP.Infrastructure.Caching;
using TAP.Infrastructure.Dependency;
using Xunit;

namespace RENLAVIK.Tests
{
    /// <summary>
    /// Each check reads once before its write, so that a cache entry exists for the write to drop
    /// or replace. The read after the write can only pass if that happened.
    /// </summary>
    public class CacheTests : DatabaseTest
    {
        [Fact]
        public void J22_a_write_through_management_makes_the_next_cached_read_see_it()
        {
            // The district and the organisation share the code "862100", which ties the
            // organisation to the district. The last assertions read the district's new name and
            // abbreviation back through the organisation.
            var districtId = OrgData.District("862100", "J22市", "市级");
            var org = OrgData.Organise("862100", "J22局");
            var dept = OrgData.Department(org, "J22科");
            var user = OrgData.Person(org, dept, "J22甲");
            // Resolved for each read, as a caller does: a service keeps its EF context, whose
            // tracked rows would hide the change.
            Func<IOrganizationFullService> full = DependencyContainerFactory.Resolve<IOrganizationFullService>;
            Func<IDistrictService> districts = DependencyContainerFactory.Resolve<IDistrictService>;
            var u = full().GetUser(user);
            // All four names are read before any write, so each is already cached when its own
            // write comes.
            Assert.Equal(new[] { "J22局", "J22科", "J22甲", "J22市" }, new[] { full().GetOrganization(org).OrganiseName, full().GetDepartment(dept).DepartmentName, u.PersonName, districts().GetDistrict(districtId).Name });

            // The form maps field names to new values, with "Id" naming the row to change.
            DependencyContainerFactory.Resolve<IManageOrganiseService>().ModifyOrganise(new NameValueCollection { { "Id", org }, { "OrganiseName", "J22局改" }, { "OrganiseCode", "J22局" }, { "OrganiseNature", "行政" } });
            Assert.Equal("J22局改", full().GetOrganization(org).OrganiseName);
            DependencyContainerFactory.Resolve<IManageDepartmentSerice>().ModifyDepartment(new NameValueCollection { { "Id", dept }, { "DepartmentName", "J22科改" }, { "DepartmentCode", "20" } });
            Assert.Equal("J22科改", full().GetDepartment(dept).DepartmentName);
            // People are keyed by PersonId, taken from the user read above, not by the user id
            // that the reads use.
            DependencyContainerFactory.Resolve<IManageUserService>().ModifyPerson(new NameValueCollection { { "PersonId", u.PersonId }, { "UserName", "J22甲改" } });
            Assert.Equal("J22甲改", full().GetUser(user).PersonName);
            DependencyContainerFactory.Resolve<IManageDistrictService>().ModifyDistrict(new NameValueCollection { { "Id", districtId }, { "Name", "J22市改" }, { "Abbr", "J22市改简" } });
            Assert.Equal("J22市改", districts().GetDistrict(districtId).Name);
            // The organisation was not written after its rename. RegionName and RegionAbbr
            // changing here shows that the district write also reaches organisation reads that
            // carry district fields.
            var o = full().GetOrganization(org);
            Assert.Equal(new[] { "J22市改", "J22市改简" }, new[] { o.RegionName, o.RegionAbbr });
        }

        [Fact]
        public void J22_configs_menus_rights_and_accounts_are_read_anew_after_a_write()
        {
            // Uses the shared OrgData set. t.City and t.Yi are ids from it, and the account of
            // t.Yi is expected to start with the login "J13乙".
            var t = OrgData.Shared.Value;
            var configs = DependencyContainerFactory.Resolve<IApplicationConfigService>();
            // The result is discarded; the call only makes sure the later GetApplicationConfig
            // follows an earlier read on the same service instance.
            configs.GetApplicationConfigs();
            DependencyContainerFactory.Resolve<IManageApplicationConfigService>().AddApplicationConfig(new NameValueCollection { { "AppCode", "J22App" }, { "AppName", "J22应用" }, { "DbName", "J22" } });
            Assert.Equal("J22应用", configs.GetApplicationConfig("J22App").AppName);

            var menus = DependencyContainerFactory.Resolve<IMenuService>();
            // As with configs, this read comes before the write so that the read after it must see
            // the added menu.
            menus.GetAllMenus();
            DependencyContainerFactory.Resolve<IManageWebMenuService>().AddMenu(new NameValueCollection { { "MenuName", "J22菜单" }, { "AppCode", "J22App" } });
            Assert.Contains(menus.GetAllMenus(), x => x.MenuName == "J22菜单");

            // A role without rights is not among a user's roles; the write shows as the cached
            // rights of the user being dropped.
            var cache = DependencyContainerFactory.Resolve<IL2WithDependencyCacheProvider>();
            // The new role gets no rights, so saving it to the user does not change GetUserRoles.
            // The check is on the UserAllRight cache entry instead.
            var roleId = DependencyContainerFactory.Resolve<IResourceRightService>().AddRole("J22角色", t.City);
            // This read is what fills the CacheKey.Prefix.UserAllRight entry for t.Yi that is
            // asserted next.
            DependencyContainerFactory.Resolve<IRightSearchService>().GetUserRoles(t.Yi);
            Assert.True(cache.Exist(CacheKey.Prefix.UserAllRight + t.Yi));
            DependencyContainerFactory.Resolve<IResourceRightService>().SaveUserRole(t.Yi, roleId);
            Assert.False(cache.Exist(CacheKey.Prefix.UserAllRight + t.Yi));

            // The registration named "CacheAccountProvider" gives the caching account provider.
            var accounts = DependencyContainerFactory.Resolve<IAccountProvider>("CacheAccountProvider");
            var accountId = DependencyContainerFactory.Resolve<IOrganizationFullService>().GetUser(t.Yi).AccountId;
            // FindAccount is read before ModifyAccount, so its cached account must be replaced for
            // the next assertion to see "J22乙".
            Assert.Equal("J13乙", accounts.FindAccount(accountId).LoginId);
            DependencyContainerFactory.Resolve<IManageAccountService>().ModifyAccount(accountId, new NameValueCollection { { "LoginId", "J22乙" } });
            Assert.Equal("J22乙", accounts.FindAccount(accountId).LoginId);
        }

        [Fact]
        public void J22_role_member_leader_post_and_staff_writes_are_read_anew()
        {
            OrgData.District("862200", "J22区", "市级");
            var org = OrgData.Organise("862200", "J22乙局");
            var dept = OrgData.Department(org, "J22乙科");
            // With the true flag, a becomes the department's leader, which the leader assertion
            // further down relies on.
            var a = OrgData.Person(org, dept, "J22丙", true);
            var b = OrgData.Person(org, dept, "J22丁");
            // Resolved for each read, as in the test above.
            Func<IUserService> users = DependencyContainerFactory.Resolve<IUserService>;
            var manageUsers = DependencyContainerFactory.Resolve<IManageUserService>();
            var roleGroups = DependencyContainerFactory.Resolve<IManageRoleGroupService>();
            var rights = DependencyContainerFactory.Resolve<IResourceRightService>();
            // The role gets a right before b joins it, because a role without rights is not listed
            // among a user's roles and Assert.Single needs it listed.
            var role = rights.AddRole("J22删角色", org);
            rights.SaveRoleRight(role, "M", "J22删", "R");
            rights.SaveUserRole(b, role);
            Assert.Single(DependencyContainerFactory.Resolve<IRightSearchService>().GetUserRoles(b));
            // Members are removed by their membership ids, listed by GetUserRoles of the role
            // within org. b's roles must then come back empty.
            roleGroups.DeleteUserRoles(roleGroups.GetUserRoles(role, org, false).Select(x => x.Id).ToArray());
            Assert.Empty(DependencyContainerFactory.Resolve<IRightSearchService>().GetUserRoles(b));
            rights.SaveUserRole(b, role);
            Assert.Single(DependencyContainerFactory.Resolve<IRightSearchService>().GetUserRoles(b));
            // Deleting the whole role must drop it from b's roles, just as removing the membership
            // did.
            roleGroups.DeleteRole(role);
            Assert.Empty(DependencyContainerFactory.Resolve<IRightSearchService>().GetUserRoles(b));

            Assert.Equal(users().GetUser(a).PersonId, DependencyContainerFactory.Resolve<IDepartmentService>().GetDepartment(dept).LeaderId);
            // SetLeader runs on its own thread through OnOwnThread so it gets a unit of work of
            // its own. The leader read afterwards must show b.
            ManageOrganisationTests.OnOwnThread(() => DependencyContainerFactory.Resolve<IManageDepartmentSerice>().SetLeader(dept, users().GetUser(b).PersonId));
            Assert.Equal(users().GetUser(b).PersonId, DependencyContainerFactory.Resolve<IDepartmentService>().GetDepartment(dept).LeaderId);

            var bView = manageUsers.GetUser(b);
            // Saving b with an empty list of posts removes b from the organisation's users, and
            // GetUser(b) then gives null.
            ManageOrganisationTests.OnOwnThread(() => DependencyContainerFactory.Resolve<IManageUserService>().ModifyPersonWitdDutys(bView, new List<UserDepartmentView>()));
            Assert.Equal(new[] { a }, users().GetOrganizationUsers(org).Select(x => x.Id));
            Assert.Null(users().GetUser(b));

            // Staff of a 事业 unit: their entries hang on the unit's own list.
            var unit = ManageOrganisationTests.AddOrganise("J22", "862200", "所", "事业", org);
            var staff = OrgData.Person(unit, DependencyContainerFactory.Resolve<IManageDepartmentSerice>().GetDepartmentsByOrganiseId(unit).Single().Id, "J22戊");
            var personId = users().GetUser(staff).PersonId;
            // GetUserByPersonId is read before the rename, so its cached result must be replaced
            // as well as GetUser's.
            Assert.Equal("J22戊", users().GetUserByPersonId(personId).Single().PersonName);
            manageUsers.ModifyPerson(new NameValueCollection { { "PersonId", personId }, { "UserName", "J22戊改" } });
            Assert.Equal(new[] { "J22戊改", "J22戊改" }, new[] { users().GetUser(staff).PersonName, users().GetUserByPersonId(personId).Single().PersonName });
        }
    }

    /// <summary>
    /// A redis-server on the address of the setting "RedisConnection", started when nothing
    /// answers there and stopped at the end.
    /// </summary>
    public sealed class RedisServer : IDisposable
    {
        /// <summary>
        /// Null when a server already answered at construction. Dispose stops only a process that
        /// this class started.
        /// </summary>
        private readonly Process process;

        public RedisServer()
        {
            // The setting is host:port. Index 0 is the host and index 1 the port, used both for
            // redis-server and for TcpClient.
            var address = ConfigurationManager.AppSettings["RedisConnection"].Split(':');
            if (Answers(address))
            {
                return;
            }
            // The format puts the port ({1}) before the bind address ({0}). --save "" and
            // --appendonly no keep the server from writing its data to disk.
            process = Process.Start(new ProcessStartInfo("redis-server", string.Format("--port {1} --bind {0} --save \"\" --appendonly no", address[0], address[1])) { UseShellExecute = false, RedirectStandardOutput = true });
            // Standard output is redirected and read asynchronously, which keeps draining the pipe
            // so the server does not stall on a full buffer.
            process.BeginOutputReadLine();
            // Polls up to 50 times at 100 ms, about five seconds, until the port accepts a
            // connection. The constructor returns either way.
            for (var i = 0; i < 50 && !Answers(address); i++)
            {
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// A port that accepts a TCP connection counts as a server answering, and the connection is
        /// closed at once. Only SocketException is caught, so a port setting that is not a number
        /// throws from int.Parse.
        /// </summary>
        private static bool Answers(string[] address)
        {
            try
            {
                using (new TcpClient(address[0], int.Parse(address[1])))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        /// <summary>
        /// Kills the started server and waits for it to exit. When an existing server was reused,
        /// nothing is stopped.
        /// </summary>
        public void Dispose()
        {
            if (process != null)
            {
                process.Kill();
                process.WaitForExit();
            }
        }
    }

    /// <summary>
    /// IClassFixture makes xUnit build one RedisServer before this class's tests and dispose it
    /// after them.
    /// </summary>
    public class CacheProviderTests : IClassFixture<RedisServer>
    {
        [Theory]
        [InlineData("MemoryCacheProvider")]
        [InlineData("RedisCacheProvider")]
        public void J23_a_provider_stores_reports_expires_and_removes_a_key_with_its_dependents(string name)
        {
            // The provider is resolved by its registration name, one name for each run of the
            // theory.
            var cache = DependencyContainerFactory.Resolve<IL2WithDependencyCacheProvider>(name);
            // Keys carry the provider name, so the two runs of the theory keep their entries
            // apart.
            var key = "J23/" + name + "/";
            IList<OrganiseDTO> orgs = new List<OrganiseDTO> { new OrganiseDTO { Id = "J23", OrganiseName = "J23局", OrganiseNature = OrganizationNature.Institution } };
            // Set takes the key, the value, a version and the keys the entry depends on. Here b
            // depends on a, and c depends on b, a chain that RemoveKey of a must clear in full.
            cache.Set(key + "a", orgs, "v1", new string[0]);
            cache.Set(key + "b", "B", "v2", new[] { key + "a" });
            cache.Set(key + "c", "C", "v3", new[] { key + "b" });
            if (name == "RedisCacheProvider")
            {
                // Read as another process would, with no copy held in this one.
                MemoryCache.Default.Remove(key + "a");
            }
            // GetValueOrDefault2 returns the value and its version. The three functions build a
            // value, a version and dependencies only on a miss, so getting "v1" shows the stored
            // entry was read. Redis hands back a different list object than orgs; memory hands
            // back the same one.
            var read = cache.GetValueOrDefault2<IList<OrganiseDTO>>(key + "a", () => null, x => "new", x => new string[0]);
            Assert.Equal(name == "RedisCacheProvider", read.Item1 != orgs);
            Assert.Equal(new[] { "v1", "J23局" }, new[] { read.Item2, read.Item1.Single().OrganiseName });
            // The enum value must come back unchanged through the provider.
            Assert.Equal(OrganizationNature.Institution, read.Item1.Single().OrganiseNature);

            var built = 0;
            // Array elements are evaluated in order. The first call builds and stores 1, the
            // second reads it back without building, so both are 1.
            Assert.Equal(new[] { 1, 1 }, new[] { cache.GetValueOrDefaultCacheL2(key + "d", () => ++built), cache.GetValueOrDefaultCacheL2(key + "d", () => ++built) });

            Assert.True(cache.Exist(key + "c"));
            // Removing a also removes b and c through the dependency chain, while d, which has no
            // dependencies, stays.
            cache.RemoveKey(key + "a");
            Assert.Equal(new[] { false, false, false, true }, new[] { "a", "b", "c", "d" }.Select(x => cache.Exist(key + x)));

            // Absolute expiry of 300 ms; the 800 ms sleep leaves margin for the provider to drop
            // the entry.
            cache.Set(key + "e", "E", "v", new string[0], new CachePolicy { Expiration = TimeSpan.FromMilliseconds(300) });
            Assert.True(cache.Exist(key + "e"));
            Thread.Sleep(800);
            Assert.False(cache.Exist(key + "e"));

            // An entry kept alive by reads keeps its list of dependents too.
            cache.Set(key + "g", "G", "v", new[] { key + "f" });
            cache.Set(key + "f", "F", "v", new string[0], new CachePolicy { SlidingExpiration = TimeSpan.FromSeconds(2) });
            // Six reads 500 ms apart span 3 s, past the 2 s sliding window, so f survives only
            // because each read renews it. A lapsed entry would make the builder return "new".
            for (var i = 0; i < 6; i++)
            {
                Thread.Sleep(500);
                Assert.Equal("F", cache.GetValueOrDefaultCacheL2(key + "f", () => "new"));
            }
            // Removing the renewed f must still remove g, which shows the dependents list lasted
            // as long as f did.
            cache.RemoveKey(key + "f");
            Assert.False(cache.Exist(key + "g"));
        }

        [Fact]
        public void J23_the_null_provider_stores_nothing()
        {
            // This provider keeps nothing: each read calls the builder (1, then 2), Exist stays
            // false, and RemoveKey of a missing key must not throw.
            var cache = DependencyContainerFactory.Resolve<IL2WithDependencyCacheProvider>("NullCacheProvider");
            cache.Set("J23/null", "x", "v", new string[0]);
            var built = 0;
            Assert.Equal(new[] { 1, 2 }, new[] { cache.GetValueOrDefaultCacheL2("J23/null", () => ++built), cache.GetValueOrDefaultCacheL2("J23/null", () => ++built) });
            Assert.False(cache.Exist("J23/null"));
            cache.RemoveKey("J23/null");
        }
    }
}
