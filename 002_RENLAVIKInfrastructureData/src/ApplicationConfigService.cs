/*
 * Exposes application configuration lookups by forwarding each call unchanged to an
 * IApplicationConfigService implementation that the constructor resolves from a new Unity
 * dependency container.
 */
using System.Collections.Generic;
using TAP.Infrastructure.Dependency.Impl;
using RENLAVIK.InfrastructureData.DTO;

namespace RENLAVIK.InfrastructureData
{
    public class ApplicationConfigService : IApplicationConfigService
    {
        private IApplicationConfigService _innerService;

        /// <summary>
        /// Resolution runs once per instance, so any failure to resolve is thrown from this
        /// constructor rather than from a later lookup.
        /// </summary>
        public ApplicationConfigService()
        {
            var container = new UnityDependencyContainer("");
            _innerService = container.Resolve<IApplicationConfigService>();
        }

        public IEnumerable<ApplicationConfigDTO> GetApplicationConfigs()
        {
            return _innerService.GetApplicationConfigs();
        }

        public ApplicationConfigDTO GetApplicationConfig(string appCode)
        {
            return _innerService.GetApplicationConfig(appCode);
        }
    }
}
