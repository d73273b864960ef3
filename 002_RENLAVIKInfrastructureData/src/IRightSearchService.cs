using System.Collections.Generic;
using RENLAVIK.InfrastructureData.DTO;

namespace RENLAVIK.InfrastructureData
{
    /// <summary>
    /// Rights and roles resolved for a user, including rights inherited through roles.
    /// </summary>
    public interface IRightSearchService
    {
        /// <summary>
        /// 获取用户的权限项，包括用户直接权限及从角色继承的权限。
        /// </summary>
        /// <param name="userid"></param>
        /// <param name="appcode"></param>
        /// <returns></returns>
        IList<UserRightDTO> GetUserRights(string userid,string appcode=null);

        /// <summary>
        /// 获取用户的角色列表。如果用户有全局角色，也会包含在结果中
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        IList<RoleDTO> GetUserRoles(string userid);
    }
}
