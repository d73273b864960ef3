/*
 * Checks that the warm-up sources fill the caches that later reads answer from. The test makes a
 * district, organisation, department and person through OrgData and runs every registered
 * IWarmupSource. It then renames the rows with direct SQL and asserts that the services still
 * return the names from before the change. It also checks that the person's all-rights cache entry
 * exists.
 */
using System.Linq;
using RENLAVIK.InfrastructureData;
using RENLAVIK.InfrastructureData.Cache;
using RENLAVIK.InfrastructureData.PartialInterface;
using TAP.Infrastructure.Dependency;
using TAP.Infrastructure.Util;
using Xunit;

namespace RENLAVIK.Tests
{
    public class WarmupTests : DatabaseTest
    {
        [Fact]
        public void J24_the_warm_up_sources_fill_the_caches_that_later_reads_answer_from()
        {
            var district = OrgData.District("864100", "J24市", "市级");
            var org = OrgData.Organise("864100", "J24局");
            var dept = OrgData.Department(org, "J24科");
            var user = OrgData.Person(org, dept, "J24甲");

            // As a host does at start.
            var sources = DependencyContainerFactory.Container.ResolveAll<IWarmupSource>().ToList();
            // Fixes how many warm-up sources the container registers, so adding or removing one
            // changes this count.
            Assert.Equal(2, sources.Count);
            sources.ForEach(x => x.Warmup());

            // The rows change underneath; the reads still give what was warmed.
            TestDatabase.Execute("UPDATE DISTRICT SET NAME = :name WHERE ID = :id", ":name", "J24改", ":id", district);
            TestDatabase.Execute("UPDATE DEPARTMENT SET NAME = :name WHERE DEPARTMENTID = :id", ":name", "J24改", ":id", dept);
            // Person rows are renamed by organisation, which covers the one person made above.
            TestDatabase.Execute("UPDATE PERSON SET NAME = :name WHERE ORGANISEID = :id", ":name", "J24改", ":id", org);
            Assert.Equal("J24市", DependencyContainerFactory.Resolve<IDistrictService>().GetDistrict(district).Name);
            Assert.Equal("J24科", DependencyContainerFactory.Resolve<IDepartmentService>().GetDepartment(dept).DepartmentName);
            Assert.Equal(new[] { "J24甲" }, DependencyContainerFactory.Resolve<IUserService>().GetOrganizationUsers(org).Select(x => x.PersonName));
            // The key joins the UserAllRight prefix with the id that OrgData.Person returned.
            Assert.True(DependencyContainerFactory.Resolve<IL2WithDependencyCacheProvider>().Exist(CacheKey.Prefix.UserAllRight + user));
        }
    }
}
