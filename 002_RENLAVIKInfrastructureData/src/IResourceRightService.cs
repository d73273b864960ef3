using RENLAVIK.InfrastructureData.DTO;
using System.Collections.Generic;

namespace RENLAVIK.InfrastructureData
{
    /// <summary>
    /// 资源权限服务接口
    /// </summary>
    public interface IResourceRightService
    {
        /// <summary>
        /// Role rights attached to a business id.
        /// </summary>
        IList<ResourceRightDTO> GetRoleRightsByBusinessid(string businessid);

        /// <summary>
        /// 获取用户权限，无视权限类型
        /// </summary>
        /// <param name="userIds"></param>
        /// <returns></returns>
        IList<ResourceRightDTO> GetUserAllRights(IEnumerable<string> userIds);

        /// <summary>
        /// Like GetUserAllRights, but filtered by the given right types.
        /// </summary>
        IList<ResourceRightDTO> GetUserRights(IEnumerable<string> userIds,IEnumerable<string> rightTypes);

        /// <summary>
        /// 获取角色列表
        /// </summary>
        /// <param name="resourceId"></param>
        /// <returns></returns>
        IList<ResourceRightDTO> GetResourceOwners(string resourceId,string resourceType);

        /// <summary>
        /// 获取一个角色实例
        /// </summary>
        /// <param name="roleId"></param>
        /// <returns></returns>
        RoleDTO GetRole(string roleId);

        /// <summary>
        /// 获取角色权限，无视权限类型
        /// </summary>
        /// <param name="roleIds"></param>
        /// <returns></returns>
        IList<ResourceRightDTO> GetRoleAllRights(IEnumerable<string> roleIds);

        /// <summary>
        /// 获取角色权限
        /// </summary>
        /// <param name="roleIds"></param>
        /// <param name="rightTypes"></param>
        /// <returns></returns>
        IList<ResourceRightDTO> GetRoleRights(IEnumerable<string> roleIds,IEnumerable<string> rightTypes);

        /// <summary>
        /// 角色拥有某资源的人员
        /// </summary>
        /// <param name="resId"></param>
        /// <param name="resourceTypeCode"></param>
        /// <param name="operationCode"></param>
        /// <returns></returns>
        IList<UserDTO> GetResourceOwnedUsers(string resId,string resourceTypeCode, string operationCode);

        /// <summary>
        /// 删除创建人员与创建人员角色的关系
        /// </summary>
        /// <param name="useId"></param>
        /// <param name="roleIds"></param>
        void DeleteCreateUser(string useId, IEnumerable<string> roleIds);

        /// <summary>
        /// 根据业务ID删除创建权限
        /// </summary>
        /// <param name="businessId"></param>
        void DeleteCreateRightByBusinessId(string businessId);

        /// <summary>
        /// Role-right deletions range from all rights, to one right type, to a single resource id
        /// within a type.
        /// </summary>
        void DeleteRoleRights(string roleId);
        void DeleteRoleRightWithType(string roleId,string rightType);
        void DeleteRoleRightWithResId(string roleId, string rightType, string residValue);
        /// <summary>
        /// Takes params, so it can be called with a single id or several ids.
        /// </summary>
        void DeleteRoles(params string[] roleids);
        void DeleteRoleUsers(string roleId);
        void DeleteRoleUsers(IEnumerable<string> roleIds);
        /// <summary>
        /// Removes users from a role within one organisation.
        /// </summary>
        void DeleteRoleUsers(string roleId, string orgId);

        /// <summary>
        /// 删除某资源的持有者
        /// </summary>
        /// <param name="resid"></param>
        /// <param name="ownertypes">持有角色类型</param>
        void DeleteResourceOwner(string resid, params string[] ownertypes);

        /// <param name="roleid">角色ID</param>
        /// <param name="userid">用户ID</param>
        void DeleteUserRole(string roleid, string userid);

        /// <summary>
        /// 添加一个创建人员与创建人员角色的关系
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="roleIds"></param>
        void AddCreateUser(string userId, IEnumerable<string> roleIds);


        /// <summary>
        /// 保存角色人员时， 保存人员与角色的关系
        /// </summary>
        /// <param name="userId"></param>
        void SaveUserRole(string userId,string roleId);
        

        /// <summary>
        /// 保存角色权限
        /// </summary>
        /// <param name="roleId"></param>
        /// <param name="rightType"></param>
        /// <param name="resId"></param>
        /// <param name="purview"></param>
        void SaveRoleRight(string roleId, string rightType, string resId, string purview);
        /// <summary>
        /// 保存全局角色权限
        /// </summary>
        /// <param name="orgId"></param>
        /// <param name="rightType"></param>
        /// <param name="resId"></param>
        /// <param name="purview"></param>
        void SaveOrganiseRight(string orgId, string rightType, string resId, string purview);
        /// <summary>
        /// 保存部门权限
        /// </summary>
        /// <param name="deptId"></param>
        /// <param name="rightType"></param>
        /// <param name="resId"></param>
        /// <param name="purview"></param>
        void SaveDepartmentRight(string deptId, string rightType, string resId, string purview);

        /// <summary>
        /// Returns the new role's id, with remark optional.
        /// </summary>
        string AddRole(string roleName, string orgId, string remark = null);
        string ModifyRole(string roleid, string rolename, string organiseid, string remark = null);

        /// <summary>
        /// Marked obsolete, so callers get a compiler warning.
        /// </summary>
        [System.Obsolete("过期")]
        RoleDTO GetRoleForAllOrganiseUsers(string orgid);
    }
}
