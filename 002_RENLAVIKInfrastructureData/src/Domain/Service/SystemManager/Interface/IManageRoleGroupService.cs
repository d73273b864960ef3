/*
 * Declares role and user-role management, and is not an ISoltetroComponent. It covers lookups by
 * organisation and of system, global and maintainer roles, and adding, modifying, deleting and
 * ordering roles. It also assigns, lists and removes user-role links.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using TAP.Utility.Plus4MEF;
namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    public interface IManageRoleGroupService
    {
        /// <summary>
        /// 获取所属单位的岗位
        /// </summary>
        IList<RoleViewModel> GetRolesByOrganiseId(string orgId);

        /// <summary>
        /// 获取系统维护员，系统管理员，普通用户
        /// </summary>
        /// <returns></returns>
        IList<RoleViewModel> GetSystemRoles();
        /// <summary>
        /// 全局岗位（除了维护员，系统管理员和普通用户)
        /// </summary>
        /// <returns></returns>
        IList<RoleViewModel> GetGlobalRoles();

        /// <summary>
        /// 获取维护员角色
        /// </summary>
        /// <returns></returns>
        RoleViewModel GetMaintainerRole();

        /// <summary>
        /// Add and modify take name/value data and return nothing.
        /// </summary>
        void AddRole(NameValueCollection data);

        void ModifyRole(NameValueCollection data);

        void DeleteRole(string id);

        /// <summary>
        /// Role order is carried by the sequence of the id array.
        /// </summary>
        void OrderRoles(string[] ids);

        IList<UserRoleViewModel> GetUserRoles(string roleId,string orgid, bool includeShiYeOrg);


        /// <summary>
        /// 角色添加到用户身上
        /// </summary>
        /// <param name="orgids"></param>
        /// <param name="userids"></param>
        /// <param name="roleid"></param>
        void SaveUserRole(string[] orgids, string[] userids, string roleid);

        /// <summary>
        /// Deletes by an id array, while DeleteRole takes one id.
        /// </summary>
        void DeleteUserRoles(string[] ids);

        IList<RoleTypeViewModel> GetRoleTypes();
    }
}
