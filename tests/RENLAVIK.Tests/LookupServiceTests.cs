/*
 * Checks serial numbers, versions, components and accounts, each through a service resolved from
 * DependencyContainerFactory. Serial numbers and components are written and read back through
 * their own service. Versions are inserted with SQL, because the version service refuses writes.
 * Accounts are added through IManageAccountService and read with and without the caching provider.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using RENLAVIK.InfrastructureData;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Enums;
using TAP.Infrastructure.Dependency;
using TAP.Utility.Security;
using Xunit;

namespace RENLAVIK.Tests
{
    public class LookupServiceTests : DatabaseTest
    {
        [Fact]
        public void J07_serial_numbers_start_at_the_minimum_then_step_per_target_and_code()
        {
            var serials = DependencyContainerFactory.Resolve<ISerialNoService>();
            // The values bear out a length of 6, a step of 2, the pad '0' and a start of 5. The
            // first number is 5, padded to "000005"; the next is 5 + 2 = 7.
            Assert.Equal("000005", serials.GetNextSerialNo("J07-日", "J07每日", "J07-A", 6, 2, '0', 5));
            Assert.Equal("000007", serials.GetNextSerialNo("J07-日", "J07每日", "J07-A", 6, 2, '0', 5));
            // The target code "J07-B" has its own sequence. With no minimum passed it starts at 1,
            // padded on the right with 'x' to length 3, giving "1xx".
            Assert.Equal("1xx", serials.GetNextSerialNo("J07-日", "J07每日", "J07-B", 3, 1, 'x', padWay: PadWay.PadRight));
        }

        [Fact]
        public void J08_a_stored_version_is_read_by_its_id()
        {
            // SQL parameters are passed as pairs of a colon-prefixed name and a value.
            TestDatabase.Execute("INSERT INTO VERSIONINFO (ID, VERSIONNO, AREACODE, STARTDATE, STATUS) VALUES (:id, :no, :area, :start, :status)",
                ":id", "J08-v1", ":no", "3", ":area", "J08区", ":start", new DateTime(2024, 3, 5), ":status", 1);

            var version = DependencyContainerFactory.Resolve<IVersionService>().GetVersion("J08-v1");

            Assert.Equal("3", version.VersionNo);
            Assert.Equal("J08区", version.AreaCode);
            Assert.Equal(new DateTime(2024, 3, 5), version.StartDate);
            Assert.Equal(1, version.Status);
        }

        [Fact]
        public void J08_an_unknown_version_is_null_and_writes_are_not_supported()
        {
            var versions = DependencyContainerFactory.Resolve<IVersionService>();
            Assert.Null(versions.GetVersion("J08-none"));
            // The version service reads only; AddVersion throws NotSupportedException.
            Assert.Throws<NotSupportedException>(() => versions.AddVersion(new VersionDTO { Id = "J08-v2" }));
        }

        [Fact]
        public void J09_components_are_saved_listed_found_and_deleted()
        {
            // The application config is added first, so saved components can show its AppName for
            // the AppCode "J09App".
            DependencyContainerFactory.Resolve<IManageApplicationConfigService>().AddApplicationConfig(
                new NameValueCollection { { "AppCode", "J09App" }, { "AppName", "J09应用" }, { "DbName", "J09Db" } });
            var components = DependencyContainerFactory.Resolve<IComponentService>();
            components.SaveComponent(new ComponentInfoDTO { ComponentName = "J09公用", ComponentType = ComponentType.Dll, ComponentUse = ComponentUse.Flow, AccessLevel = AccessLevel.Public, Location = "j09.dll", AppCode = "J09App" });
            components.SaveComponent(new ComponentInfoDTO { ComponentName = "J09私有", ComponentType = ComponentType.Wcf, AccessLevel = AccessLevel.Private, AppCode = "J09App" });

            var saved = components.GetComponents("J09公用").Single();
            Assert.Equal("J09应用", saved.AppName);
            Assert.Equal(ComponentType.Dll, saved.ComponentType);
            saved.Remark = "J09改";
            // Saving a component that already has an Id updates it. The later count of 2 shows no
            // third component was added.
            components.SaveComponent(saved);
            Assert.Equal("J09改", components.GetComponent(saved.Id).Remark);

            Assert.True(components.ServiceExists("J09App", "J09私有"));
            // With a null app code, ServiceExists is false even for a name that exists.
            Assert.False(components.ServiceExists(null, "J09私有"));
            // With the name part "J09" and another app's code, only the public component is
            // returned; with its own app code, both are.
            Assert.Equal(new[] { "J09公用" }, components.GetComponents("J09", "J09Other").Select(x => x.ComponentName));
            // "J09公私" is contained in neither name, so nothing matches.
            Assert.Empty(components.GetComponents("J09公私"));
            Assert.Equal(2, components.GetComponents("J09", "J09App").Count());

            components.DeleteComponent(saved.Id);
            Assert.Null(components.GetComponent(saved.Id));
            Assert.False(components.ServiceExists(null, "J09公用"));
        }

        [Fact]
        public void J09_an_unknown_component_is_null_and_deleting_it_does_nothing()
        {
            var components = DependencyContainerFactory.Resolve<IComponentService>();
            Assert.Null(components.GetComponent("J09-none"));
            // Deleting an unknown id must not throw.
            components.DeleteComponent("J09-none");
        }

        [Fact]
        public void J10_accounts_written_through_management_are_found_with_and_without_the_cache()
        {
            DependencyContainerFactory.Resolve<IManageAccountService>().AddAccount(
                new NameValueCollection { { "AccountName", "J10账户" }, { "LoginId", "j10-login" }, { "Password", "j10-pass" } });

            var cached = DependencyContainerFactory.Resolve<IAccountProvider>("CacheAccountProvider");
            var account = cached.FindAccountByLoginId("j10-login", null);
            // The stored password is the given one passed through Cryptography.EncryptData. A new
            // account is enabled and of type Normal.
            Assert.Equal(Cryptography.EncryptData("j10-pass"), account.Password);
            Assert.Equal(ModelStateEnum.Enable, account.Status);
            Assert.Equal(AccountType.Normal, account.AccountType);
            Assert.Equal("j10-login", cached.FindAccount(account.AccountId).LoginId);
            // The unnamed IAccountProvider registration reads without the cache.
            Assert.Equal("j10-login", DependencyContainerFactory.Resolve<IAccountProvider>().FindAccount(account.AccountId).LoginId);
        }

        [Fact]
        public void J10_an_unknown_login_or_account_is_null_with_or_without_the_cache()
        {
            var accounts = DependencyContainerFactory.Resolve<IAccountProvider>();
            Assert.Null(accounts.FindAccountByLoginId("j10-none", null));
            Assert.Null(accounts.FindAccount("j10-none"));
            Assert.Null(DependencyContainerFactory.Resolve<IAccountProvider>("CacheAccountProvider").FindAccountByLoginId("j10-none", null));
        }
    }
}
