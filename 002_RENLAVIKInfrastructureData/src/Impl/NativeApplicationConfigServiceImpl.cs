/*
 * Reads application configuration rows from a repository and turns them into ApplicationConfigDTO
 * objects. Both public queries share CreateApplicationConfigItem, which copies the entity fields
 * and derives State and Enabled from the status string through ParseAppConfigState.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.PartialInterface;
using TAP.Infrastructure.Data;
using RENLAVIK.InfrastructureData.Enums;

namespace RENLAVIK.InfrastructureData.Impl
{
    internal class NativeApplicationConfigServiceImpl:IApplicationConfigService
    {
        private IRepository<ApplicationConfig, int> _appConfigRepo;

        public NativeApplicationConfigServiceImpl(IRepository<ApplicationConfig, int> appConfigRepo)
        {
            _appConfigRepo = appConfigRepo;
        }

       

        /// <summary>
        /// Only a status equal to "A", ignoring case, counts as Enabled, so "a" gives Enabled and
        /// "D" gives Disabled.
        /// </summary>
        private ApplicationConfigState ParseAppConfigState(string status)
        {
            if (status.Equals("A", StringComparison.InvariantCultureIgnoreCase))
            {
                return ApplicationConfigState.Enabled;
            }
            return ApplicationConfigState.Disabled;
        }
        public IEnumerable<ApplicationConfigDTO> GetApplicationConfigs()
        {
            // ToArray runs the query first, so the DTO mapping and the sort by OrderNo happen in
            // memory. Every returned item is Enabled, because only rows with state "A" pass the
            // filter.
            return
                _appConfigRepo.Find(ac => ac.StateStr == "A").ToArray().Select(CreateApplicationConfigItem).OrderBy(x => x.OrderNo).ToList();
        }

        public ApplicationConfigDTO GetApplicationConfig(string appCode)
        {
            // No state filter applies here, unlike GetApplicationConfigs, so a disabled
            // application is still returned with Enabled false. If several rows share the code,
            // the first one the repository yields is used.
            ApplicationConfig entity = _appConfigRepo.Find(o => o.AppCode == appCode).FirstOrDefault();

            if (entity == null)
            {
                return null;
            }

            return CreateApplicationConfigItem(entity);

        }
        
        
        private ApplicationConfigDTO CreateApplicationConfigItem(ApplicationConfig appConfig)
        {
            // A null AppLevel becomes 0. State and Enabled both come from the same status string,
            // so they always agree.
            return new ApplicationConfigDTO
                        {
                            AppCode = appConfig.AppCode,
                            AppKind = appConfig.AppKind,
                            AppLevel = appConfig.AppLevel??0,
                            AppName = appConfig.AppName,
                            Attributes = appConfig.Attributes,
                            BaseCode = appConfig.BaseCode,
                            BusinessKind = appConfig.BusinessKind,
                            DbName = appConfig.DbName,
                            Id = appConfig.Id,
                            IntegrateMode = appConfig.IntegrateMode,
                            OrderNo = appConfig.OrderNo,
                            OrgId = appConfig.OrgId,
                            Remark = appConfig.Remark,
                            State = ParseAppConfigState(appConfig.StateStr),
                            Enabled = ParseAppConfigState(appConfig.StateStr) == ApplicationConfigState.Enabled,
                            WebRoot = appConfig.WebRoot
                        };
        }
    }
}
