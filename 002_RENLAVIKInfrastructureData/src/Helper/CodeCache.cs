using System.Collections.Generic;
using System.Linq;
using TAP.Infrastructure.Dependency;

namespace RENLAVIK.InfrastructureData.Helper
{
    /// <summary>
    /// Code values by type name and code name, read through the registered (cached) ICodeService.
    /// </summary>
    public class CodeCache
    {
        public static readonly CodeCache Instance = new CodeCache();

        /// <summary>The value of the code, or null when the type has no such code.</summary>
        public string this[string typeName, string codeName]
        {
            get
            {
                var code = DependencyContainerFactory.Resolve<ICodeService>().GetCodeItemOrDefault(typeName, codeName, null);
                return code == null ? null : code.CodeValue;
            }
        }

        /// <summary>The values of the type's codes by code name.</summary>
        public IDictionary<string, string> this[string typeName]
        {
            get { return DependencyContainerFactory.Resolve<ICodeService>().GetCodeItems(typeName).ToDictionary(x => x.CodeName, x => x.CodeValue); }
        }
    }
}
