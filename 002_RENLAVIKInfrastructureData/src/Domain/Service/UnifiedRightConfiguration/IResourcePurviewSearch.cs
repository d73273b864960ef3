using System.Collections.Generic;
using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO;

namespace RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration
{
    /// <summary>
    /// Looks up rights by user, by role and by resource.
    /// </summary>
    public interface IResourcePurviewSearch
    {
        /// <summary>
        /// 获取用户的权限信息，包含角色对应的权限信息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="includeInherit"></param>
        /// <returns></returns>
        User GetUserRights(string userId, bool includeInherit = true);

        /// <summary>
        /// 获取用户的权限信息，包含角色对应的权限信息
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="appCode"></param>
        /// <param name="resourceType"></param>
        /// <param name="includeInherit"></param>
        /// <returns></returns>
        User GetUserRights(string userId, string resourceType,string appCode,  bool includeInherit = true);

        /// <summary>
        /// 获取角色的权限
        /// </summary>
        /// <param name="roleId"></param>
        /// <returns></returns>
        Role GetRoleRights(string roleId);

        /// <summary>
        /// 获取角色的权限
        /// </summary>
        /// <param name="roleId"></param>
        /// <param name="appCode"></param>
        /// <returns></returns>
        Role GetRoleRights(string roleId, string resourceType, string appCode);

        /// <summary>
        /// 获取资源授权担当
        /// </summary>
        /// <param name="uploadResourceId"></param>
        /// <returns></returns>
        IList<ResourceOwnerBase> GetResourceOwners(string uploadResourceId);

        /// <summary>
        /// 获取资源授权用户
        /// </summary>
        /// <param name="uploadResourceId"></param>
        /// <returns></returns>
        IList<User> GetResourceUsers(string uploadResourceId, params string[] orgids);

        /// <summary>
        /// Paged; pageIndex and pageSize choose the slice, and GetResourceUserPurviewCount gives
        /// the total.
        /// </summary>
        IList<UserResourcePurview> GetResourceUserPurview(string uploadResourceId, int pageIndex, int pageSize);

        /// <summary>
        /// The total to pair with the paged query.
        /// </summary>
        int GetResourceUserPurviewCount(string uploadResourceId);
    }
}
