/*
 * Exposes code-item lookups by type and name, delegating every call with its arguments unchanged
 * to an ICodeService implementation that is resolved once when the instance is built.
 */
using System.Collections.Generic;
using TAP.Infrastructure.Dependency.Impl;
using RENLAVIK.InfrastructureData.DTO;

namespace RENLAVIK.InfrastructureData
{
    public class CodeService : ICodeService
    {
        private ICodeService _innerService;

        public CodeService()
        {
            var container = new UnityDependencyContainer("");
            _innerService = container.Resolve<ICodeService>();
        }


        public CodeDTO GetCodeItem(string typeName, string codeName)
        {
            return _innerService.GetCodeItem(typeName, codeName);
        }

        /// <summary>
        /// The default item is passed through as given; whether and when it comes back is decided
        /// by the resolved implementation, not by this wrapper.
        /// </summary>
        public CodeDTO GetCodeItemOrDefault(string typeName, string codeName, CodeDTO defaultCodeItem)
        {
            return _innerService.GetCodeItemOrDefault(typeName, codeName, defaultCodeItem);
        }

        public IList<CodeDTO> GetCodeItems(string typeName)
        {
            return _innerService.GetCodeItems(typeName);
        }
    }
}
