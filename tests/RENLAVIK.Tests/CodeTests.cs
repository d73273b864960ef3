/*
 * Checks that code entries added through IManageCodeService are read through the cached
 * ICodeService and through a directly created CodeService, and that a later add shows in the next
 * read; an unknown type throws from GetCodeItem but gives the default from GetCodeItemOrDefault.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using RENLAVIK.InfrastructureData;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using TAP.Infrastructure.Dependency;
using Xunit;

namespace RENLAVIK.Tests
{
    public class CodeTests : DatabaseTest
    {
        [Fact]
        public void J02_codes_written_through_management_are_read_through_the_cached_service_and_facade()
        {
            var manage = DependencyContainerFactory.Resolve<IManageCodeService>();
            manage.AddCodeType(new NameValueCollection { { "TypeName", "J02类型" } });
            manage.AddCodeInfo(new NameValueCollection { { "TypeName", "J02类型" }, { "CodeName", "甲" }, { "CodeValue", "A" } });

            var codes = DependencyContainerFactory.Resolve<ICodeService>();
            Assert.Equal("A", codes.GetCodeItem("J02类型", "甲").CodeValue);
            Assert.Single(codes.GetCodeItems("J02类型"));
            Assert.Equal("A", new CodeService().GetCodeItemOrDefault("J02类型", "甲", null).CodeValue);

            // This add comes after the type's items were already read. A count of 2 shows the add
            // reaches the list read before it.
            manage.AddCodeInfo(new NameValueCollection { { "TypeName", "J02类型" }, { "CodeName", "乙" }, { "CodeValue", "B" } });
            Assert.Equal(2, codes.GetCodeItems("J02类型").Count);
        }

        [Fact]
        public void J02_an_unknown_code_throws_or_gives_the_default()
        {
            var codes = DependencyContainerFactory.Resolve<ICodeService>();
            Assert.Throws<KeyNotFoundException>(() => codes.GetCodeItem("J02无此类型", "甲"));
            Assert.Null(codes.GetCodeItemOrDefault("J02无此类型", "甲", null));
        }
    }
}
