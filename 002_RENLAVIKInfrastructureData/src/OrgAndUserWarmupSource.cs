/*
 * Preloads organisation data. It walks from each root organisation down through its descendants,
 * then in parallel asks for each organisation's departments and users and for every user's rights.
 * Results are discarded, so only the calls themselves matter. The two services come bundled in a
 * private holder class, which Unity can build from its constructor without any registration
 * because it is concrete.
 */
namespace RENLAVIK.InfrastructureData
{
    using System.Linq;
    using TAP.Infrastructure.Dependency;
    using TAP.Infrastructure.Util;
    using RENLAVIK.InfrastructureData.DTO;
    using RENLAVIK.InfrastructureData.Enums;
    using System.Collections.Generic;
    using PartialInterface;

    class OrgAndUserWarmupSource : IWarmupSource
    {
        /// <summary>
        /// This class is resolved through the container so that both services arrive with their
        /// registered implementations.
        /// </summary>
        private class ServiceContainer
        {
            public IOrganizationFullService OrgService { get; set; }

            public IRightSearchService RightSearchService { get; set; }

            public ServiceContainer(IOrganizationFullService orgService, IRightSearchService rightSearchService)
            {
                OrgService = orgService;
                RightSearchService = rightSearchService;
            }
        }

        private readonly IDependencyContainer _container;

        public OrgAndUserWarmupSource(IDependencyContainer container)
        {
            _container = container;
        }

        /// <summary>
        /// The whole walk sits inside an empty catch. Any exception, including the
        /// AggregateException that ForAll raises when a worker throws, ends warmup silently and may
        /// leave other organisations unvisited.
        /// </summary>
        public void Warmup()
        {
            //预加载所有单位所有用户
            try
            {
                var serviceContainer = _container.Resolve<ServiceContainer>();

                var rootOrgs = serviceContainer.OrgService.GetRootOrganisations();
                var orgs = new List<OrganiseDTO>();
                foreach (var rootOrg in rootOrgs)
                {
                    orgs.AddRange(serviceContainer.OrgService.GetChildernOrganizations(rootOrg.Id, true, int.MaxValue, null));
                }

                orgs.AsParallel().WithDegreeOfParallelism(16).ForAll(org =>
                {
                    // Each organisation resolves its own holder. Both services are registered
                    // without a lifetime manager, so every worker gets separate instances instead
                    // of sharing the outer ones across up to 16 threads.
                    var servecontainer = _container.Resolve<ServiceContainer>();
                    servecontainer.OrgService.GetOrganizationDepartments(org.Id, DepartmentKind.All, int.MaxValue);
                    var users = servecontainer.OrgService.GetOrganizationUsers(org.Id);
                    foreach (var user in users)
                    {
                        servecontainer.RightSearchService.GetUserRights(user.Id, null);
                    }
                });
            }
            catch { }
        }
    }



}
