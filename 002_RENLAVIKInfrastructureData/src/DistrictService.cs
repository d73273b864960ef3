/*
 * Exposes district lookups by id or by code, including ancestor, child, related and root queries,
 * as a pass-through to an IDistrictService implementation resolved from a Unity container in the
 * constructor. Each method forwards its arguments unchanged and returns the inner result as is.
 * The only state is the resolved reference, which is readonly and so cannot be replaced after
 * construction.
 */
using System.Collections.Generic;
using TAP.Infrastructure.Dependency.Impl;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Enums;

namespace RENLAVIK.InfrastructureData
{
    public class DistrictService : IDistrictService
    {
        private readonly IDistrictService _innerService;

        public DistrictService()
        {
            var container = new UnityDependencyContainer("");
            _innerService = container.Resolve<IDistrictService>();
        }
        public DistrictDTO GetDistrict(string id)
        {
            return _innerService.GetDistrict(id);
        }

        public IList<DistrictDTO> GetDistricts(string[] ids)
        {
            return _innerService.GetDistricts(ids);
        }

        /// <summary>
        /// Default arguments are bound at the call site against this class's signature, so a caller
        /// that omits level and grades sends int.MaxValue and null to the inner service.
        /// </summary>
        public IList<DistrictDTO> GetAncestorDistricts(string id, bool includeSelf, int level = int.MaxValue, string[] grades = null)
        {
            return _innerService.GetAncestorDistricts(id, includeSelf, level, grades);
        }

        public IList<DistrictDTO> GetChildernDistricts(string id, bool includeSelf, int level = int.MaxValue, string[] grades = null)
        {
            return _innerService.GetChildernDistricts(id, includeSelf, level, grades);
        }

        /// <summary>
        /// Unlike the ancestor and child queries, the related queries take no level argument, so
        /// any depth limit lies with the inner implementation.
        /// </summary>
        public IList<DistrictDTO> GetRelatedDistricts(string id, bool includeSelf, string[] grades = null)
        {
            return _innerService.GetRelatedDistricts(id, includeSelf, grades);
        }

        /// <summary>
        /// The code-based methods from here on mirror the id-based ones above, keyed by district
        /// code instead of id.
        /// </summary>
        public DistrictDTO GetDistrictWithCode(string code)
        {
            return _innerService.GetDistrictWithCode(code);
        }

        public IList<DistrictDTO> GetDistrictsWithCode(string[] codes)
        {
            return _innerService.GetDistrictsWithCode(codes);

        }

        public IList<DistrictDTO> GetAncestorDistrictsWithCode(string code, bool includeSelf, int level = int.MaxValue, string[] grades = null)
        {
            return _innerService.GetAncestorDistrictsWithCode(code, includeSelf, level, grades);

        }

        public IList<DistrictDTO> GetChildernDistrictsWithCode(string code, bool includeSelf, int level = int.MaxValue, string[] grades = null)
        {
            return _innerService.GetChildernDistrictsWithCode(code, includeSelf, level, grades);

        }

        public IList<DistrictDTO> GetRelatedDistrictsWithCode(string code, bool includeSelf, string[] grades = null)
        {
            return _innerService.GetRelatedDistrictsWithCode(code, includeSelf, grades);

        }


        public IList<DistrictDTO> GetRootDistricts()
        {
            return _innerService.GetRootDistricts();
        }
    }
}
