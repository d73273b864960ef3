/*
 * Exposes role, user-role and resource-right reads and writes by delegating each call to an
 * IResourceRightService implementation resolved from a Unity container when the instance is built.
 * Both the query methods and the void save and delete methods forward their arguments unchanged,
 * and this class adds no validation, ordering or transaction handling of its own. The readonly
 * resolved reference is the only state held.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using TAP.Infrastructure.Dependency.Impl;
using RENLAVIK.InfrastructureData.DTO;
namespace RENLAVIK.InfrastructureData
{
    public class ResourceRightService : IResourceRightService
    {
        private readonly IResourceRightService _innerService;

        public ResourceRightService()
        {
            var container = new UnityDependencyContainer("");
            this._innerService = container.Resolve<IResourceRightService>();
        }
        public IList<ResourceRightDTO> GetResourceOwners(string resourceId, string resourceType)
        {
            return _innerService.GetResourceOwners(resourceId, resourceType);
        }

        public RoleDTO GetRole(string roleId)
        {
            return _innerService.GetRole(roleId);
        }

        /// <summary>
        /// The IEnumerable arguments are handed over without being enumerated here, so a deferred
        /// sequence is first evaluated, if at all, by the inner service.
        /// </summary>
        public IList<ResourceRightDTO> GetUserAllRights(IEnumerable<string> userIds)
        {
            return _innerService.GetUserAllRights(userIds);
        }
        /// <summary>
        /// Void write methods such as this one return nothing to signal success, so failures can
        /// only surface as exceptions from the inner call.
        /// </summary>
        public void DeleteCreateUser(string useId, IEnumerable<string> roleIds)
        {
            _innerService.DeleteCreateUser(useId, roleIds);
        }

        public void DeleteCreateRightByBusinessId(string businessId)
        {
            _innerService.DeleteCreateRightByBusinessId(businessId);
        }

        public IList<ResourceRightDTO> GetUserRights(IEnumerable<string> userIds, IEnumerable<string> rightTypes)
        {
            return _innerService.GetUserRights(userIds, rightTypes);
        }
        public void DeleteRoleRightWithType(string roleId, string rightType)
        {
            _innerService.DeleteRoleRightWithType(roleId, rightType);
        }



        public IList<UserDTO> GetResourceOwnedUsers(string resId, string resourceTypeCode, string operationCode)
        {
            return _innerService.GetResourceOwnedUsers(resId, resourceTypeCode, operationCode);
        }

        public void DeleteRoleRights(string roleId)
        {
            _innerService.DeleteRoleRights(roleId);
        }



        public IList<ResourceRightDTO> GetRoleAllRights(IEnumerable<string> roleIds)
        {
            return _innerService.GetRoleAllRights(roleIds);

        }

        public IList<ResourceRightDTO> GetRoleRights(IEnumerable<string> roleIds, IEnumerable<string> rightTypes)
        {
            return _innerService.GetRoleRights(roleIds, rightTypes);

        }


        /// <summary>
        /// The four strings are forwarded in the order received; the save methods for roles,
        /// organizations and departments differ only in which inner method they reach.
        /// </summary>
        public void SaveRoleRight(string roleId, string rightTypr, string resId, string purview)
        {
            _innerService.SaveRoleRight(roleId, rightTypr, resId, purview);
        }

        public void SaveOrganiseRight(string orgId, string rightType, string resId, string purview)
        {
            _innerService.SaveOrganiseRight(orgId, rightType, resId, purview);
        }
        public void SaveDepartmentRight(string deptId, string rightType, string resId, string purview)
        {
            _innerService.SaveDepartmentRight(deptId, rightType, resId, purview);
        }

        public void DeleteRoleRightWithResId(string roleId, string rightType, string residValue)
        {
            _innerService.DeleteRoleRightWithResId(roleId, rightType, residValue);
        }

        public void SaveUserRole(string userId, string roleId)
        {
            _innerService.SaveUserRole(userId, roleId);
        }

        /// <summary>
        /// Three DeleteRoleUsers overloads exist: by one role, by one role within an organization,
        /// and by several roles; each maps to the inner overload with the same parameters.
        /// </summary>
        public void DeleteRoleUsers(string roleId)
        {
            _innerService.DeleteRoleUsers(roleId);
        }
        public void DeleteRoleUsers(string roleId, string orgId)
        {
            _innerService.DeleteRoleUsers(roleId, orgId);
        }

        public void DeleteRoleUsers(IEnumerable<string> roleIds)
        {
            _innerService.DeleteRoleUsers(roleIds);
        }

        /// <summary>
        /// Owner types are params, so omitting them forwards an empty array, not null.
        /// </summary>
        public void DeleteResourceOwner(string resid, params string[] ownertypes)
        {
            _innerService.DeleteResourceOwner(resid, ownertypes);
        }

        public void AddCreateUser(string userId, IEnumerable<string> roleIds)
        {
            _innerService.AddCreateUser(userId, roleIds);
        }

        public RoleDTO GetRoleForAllOrganiseUsers(string orgid)
        {
            return _innerService.GetRoleForAllOrganiseUsers(orgid);
        }

        /// <summary>
        /// Returns the string produced by the inner AddRole; remark defaults to null when omitted.
        /// </summary>
        public string AddRole(string roleName, string orgId, string remark = null)
        {
            return _innerService.AddRole(roleName, orgId, remark);
        }

        /// <summary>
        /// Role ids may be passed individually or as one array; a single array reaches the inner
        /// call.
        /// </summary>
        public void DeleteRoles(params string[] roleids)
        {
            _innerService.DeleteRoles(roleids);
        }

        /// <summary>
        /// Like AddRole, returns the inner service's string unchanged.
        /// </summary>
        public string ModifyRole(string roleid, string rolename, string organiseid, string remark = null)
        {
            return _innerService.ModifyRole(roleid, rolename, organiseid, remark);
        }

        /// <summary>
        /// The argument order here is role then user, the reverse of SaveUserRole.
        /// </summary>
        public void DeleteUserRole(string roleid, string userid)
        {
            _innerService.DeleteUserRole(roleid, userid);
        }



        public IList<ResourceRightDTO> GetRoleRightsByBusinessid(string businessid)
        {
            return _innerService.GetRoleRightsByBusinessid(businessid);
        }
    }
}
