/*
 * Answers permission queries for a user from its computed permission data. GetUserRights flattens
 * each computed resource into a DTO, maps the resource id through the key builder, and keeps only
 * operations with an explicit status. GetUserRoles reads the Role entries among the inherited
 * sources and fetches each one through IResourceRightService. Both methods return an empty list
 * when the search gives no record for the user.
 */
using System.Collections.Generic;
using System.Linq;
using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration;
using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO;
using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.Extension;
using RENLAVIK.InfrastructureData.DTO;
using TAP.Infrastructure.Dependency;

namespace RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.Impl
{
    /// <summary>
    /// 默认资源权限查询服务
    /// </summary>
    class DefaultRightSearchService : IRightSearchService
    {
        /// <summary>
        /// Maps stored ResId values to the resource ids returned to callers.
        /// </summary>
        private readonly IRightResourcePrimaryKeyBuilder _keyBuilder;
        private readonly IResourcePurviewSearch _resourcePurviewSearch;

        /// <summary>
        /// Both collaborators are supplied by the caller; the role lookup service is resolved
        /// separately inside GetUserRoles.
        /// </summary>
        public DefaultRightSearchService(IRightResourcePrimaryKeyBuilder keyBuilder, IResourcePurviewSearch resourcePurviewSearch)
        {
            _keyBuilder = keyBuilder;
            _resourcePurviewSearch = resourcePurviewSearch;
        }

        #region IRightSearchService 成员

        IList<UserRightDTO> IRightSearchService.GetUserRights(string userid, string appcode)
        {
            var userrights = _resourcePurviewSearch.GetUserRights(userid, true);
            // A user without a rights record gets an empty list, not null.
            if (userrights == null)
            {
                return new List<UserRightDTO>();
            }

            // Each computed entry becomes one DTO. Operations left NotSet are omitted, and
            // IsAuthorize is true only for Allowed, so a -1 entry is returned with IsAuthorize set
            // to false.
            return userrights.ComputedResourcePurviews.Select(x => new UserRightDTO()
               {
                   ResourceId = _keyBuilder.GetId(x.RightResourceItem.ResId),    //主键内容
                   ResourceTypeTag = x.RightResourceItem.TypeTag,
                   OperationConfigs = x.Purviews.Where(a=>a.Status!=PurviewStatus.NotSet).Select(a => new OperationConfigDTO()
                   {
                       IsAuthorize = a.Status == PurviewStatus.Allowed,         //0无权限 1有权限 -1禁止
                       OperationTag = a.OperationTag
                   }).ToList()
               }).ToList();
        }

        IList<RoleDTO> IRightSearchService.GetUserRoles(string userid)
        {
            // As in GetUserRights, a user with no rights record gets an empty list.
            var userrights = _resourcePurviewSearch.GetUserRights(userid, true);
            if (userrights == null)
            {
                return new List<RoleDTO>();
            }
            // Only inherits of type Role are kept, and their order is preserved.
            List<string> roleids = userrights.Inherits.OfType<Role>().Select(x => x.Id).ToList();

            // The service is resolved on every call, not held in a field.
            IResourceRightService ser = DependencyContainerFactory.Resolve<IResourceRightService>();
            // Makes one GetRole call for each inherited role id.
            return roleids.Select(x => ser.GetRole(x)).ToList();
        }
        #endregion
    }//end DefaultRightSearchService
}
