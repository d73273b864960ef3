/*
 * Wraps an application-config service: the full list comes back materialized and ordered by
 * OrderNo, and a lookup by AppCode fetches and sorts that list again on each call, returning the
 * first config whose code matches or null.
 */
using System.Collections.Generic;
using System.Linq;
using RENLAVIK.InfrastructureData.Cache;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Impl;

namespace RENLAVIK.InfrastructureData.Impl.Cache
{
    class CacheApplicationConfigServiceImpl : IApplicationConfigService
    {
        private IApplicationConfigService _innerService;

        private IL2WithDependencyCacheProvider _cacheProvider;

        public CacheApplicationConfigServiceImpl(IApplicationConfigService innerService, IL2WithDependencyCacheProvider cacheProvider)
        {
            _innerService = innerService;
            _cacheProvider = cacheProvider;
        }

        public IEnumerable<ApplicationConfigDTO> GetApplicationConfigs()
        {
            return _innerService.GetApplicationConfigs().OrderBy(x=>x.OrderNo).ToList();
        }

        public ApplicationConfigDTO GetApplicationConfig(string appCode)
        {
            // OrderBy is stable, so with duplicate codes the one with the lowest OrderNo wins.
            return GetApplicationConfigs().FirstOrDefault(item => item.AppCode == appCode);
        }
    }
}
