/*
 * Warms district data. When Warmup is called, it resolves the unnamed IDistrictService from the
 * container and requests the root districts once, discarding the result.
 */
namespace RENLAVIK.InfrastructureData
{
    using TAP.Infrastructure.Dependency;
    using TAP.Infrastructure.Util;
    using RENLAVIK.InfrastructureData.DTO;
    using RENLAVIK.InfrastructureData.PartialInterface;
    using TAP.Utility;

    internal class DistrictWarmupSource : IWarmupSource
    {
        private readonly IDependencyContainer _container;

        public DistrictWarmupSource(IDependencyContainer container)
        {
            _container = container;
        }

        public void Warmup()
        {
            _container.Resolve<IDistrictService>().GetRootDistricts();
        }
    }
}
