/*
 * Turns a user's computed rights into flat DTOs and lists the roles a user inherits. The search
 * service is resolved from the container when the object is created, and rights are always
 * requested with inheritance included.
 */
using System.Collections.Generic;
using System.Linq;

using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Domain.Dao.Interface;
using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration;
using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO;
using TAP.Infrastructure.Dependency;

using Role = RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO.Role;

namespace RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.Impl
{
    internal class SsoRightSearchService : IRightSearchService
    {
        /// <summary>
        /// Resolved once per instance at construction, not on each call.
        /// </summary>
        private readonly IResourcePurviewSearch _resourcePurviewSearch = DependencyContainerFactory.Resolve<IResourcePurviewSearch>();

        IList<UserRightDTO> IRightSearchService.GetUserRights(string userid,string appcode)
        {
            var userRights = _resourcePurviewSearch.GetUserRights(userid, true);
            if (userRights == null)
            {
                return new List<UserRightDTO>();
            }
            // Each computed purview becomes one DTO; operations with status NotSet are dropped,
            // and the rest get IsAuthorize true only when Allowed, so Allowed read, NotSet write
            // and any other status on delete give read true and delete false.
            return userRights.ComputedResourcePurviews.Select(x => new UserRightDTO
            {
                ResourceId = x.RightResourceItem.ResId,
                ResourceTypeTag = x.RightResourceItem.TypeTag,
                OperationConfigs = x.Purviews.Where(a => a.Status != PurviewStatus.NotSet).Select(a => new OperationConfigDTO
                {
                    IsAuthorize = a.Status == PurviewStatus.Allowed,
                    OperationTag = a.OperationTag
                }).ToList()
            }).ToList();
        }

        IList<RoleDTO> IRightSearchService.GetUserRoles(string userid)
        {
            // Only inherits that are Role entries count as roles; each is then loaded one by one
            // through the role service. A null result gives an empty list.
            var userRights = _resourcePurviewSearch.GetUserRights(userid, true);
            if (userRights == null)
            {
                return new List<RoleDTO>();
            }
            List<string> roleids = userRights.Inherits.OfType<Role>().Select(x=>x.Id).ToList();
            // The role service is resolved on each call, and one GetRole call is made per role id,
            // so the result keeps the order of the inherits.
            var roleservice = DependencyContainerFactory.Resolve<IResourceRightService>();
            return roleids.Select(x => roleservice.GetRole(x)).ToList();
        }
    }
}
