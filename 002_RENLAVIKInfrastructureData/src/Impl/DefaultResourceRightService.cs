/*
 * Manages access rights stored as ResourcePurview rows, each tying a host (a USER or ROLE id) to a
 * resource key (ResId) and a purview. A role's right uses a one-character type prefix followed by
 * the resource value, such as "F42". A user's membership in a role is a USER row whose ResId is
 * "ROLE:" plus the role id, with purview "Inherit". Reads resolve a user's rights by swapping
 * those membership rows for the role's own rows. Writes go through the injected repositories and
 * their unit of work, a fresh DbFactory context, or the shared _db context. Most writes then send
 * a ResourcePurviewUpdateMsg.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using TAP.Assertion;
using TAP.Infrastructure.Collections.Generic;
using TAP.Infrastructure.Data;
using RENLAVIK.InfrastructureData.DbContext;
using RENLAVIK.InfrastructureData.Domain.Dao.Interface;
using RENLAVIK.InfrastructureData.Domain.Exception;
using RENLAVIK.InfrastructureData.Domain.Service.MsgCenter.Interface;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using RENLAVIK.InfrastructureData.Extension;
using RENLAVIK.InfrastructureData.PartialInterface;
using TAP.Persistence;
using TAP.Utility;
using TAP.Utility.Exceptions;

namespace RENLAVIK.InfrastructureData.Impl
{
    /// <summary>
    /// Every interface member is implemented explicitly, so GetUserRights and GetRoleRights reach
    /// their sibling members by casting this to IResourceRightService.
    /// </summary>
    internal class DefaultResourceRightService : IResourceRightService
    {
        /// <summary>
        /// Returns ROLE-hosted rows with purview CRED on resources whose ResId starts with "F",
        /// limited to roles listed in steptoposition with actortype 2. RPID is aliased to Id so the
        /// rows map onto ResourcePurview.Id.
        /// </summary>
        private readonly string GET_CRED_DEP_ROLE_RES = @"
        SELECT ResId,HostType,HostId,Purview,RPID AS Id FROM resourcepurview a WHERE a.hosttype='ROLE' AND a.purview='CRED' AND a.resid LIKE 'F%' AND a.hostid IN
        (
            SELECT b.roleid FROM steptoposition b WHERE b.actortype=2
        )";
        /// <summary>
        /// Returns the rows hosted by :userId whose ResId is a "ROLE:" link (built with the ||
        /// concatenation) to any role that the query above would return.
        /// </summary>
        private readonly string GET_CRED_DEP_USER_RES = @"
        SELECT ResId,HostType,HostId,Purview,RPID AS Id FROM resourcepurview t WHERE t.hostid=:userId AND t.resid IN
        (
            SELECT DISTINCT 'ROLE:'||a.hostid AS resid FROM resourcepurview a inner join steptoposition b on a.hostid=b.roleid WHERE a.hosttype='ROLE' AND a.purview='CRED' AND a.resid LIKE 'F%' AND b.actortype=2
        )";
        /// <summary>
        /// Shared unit-of-work context, used only by DeleteCreateUser and AddCreateUser.
        /// </summary>
        private readonly IUnitOfWorkContext _db;

        private readonly IMsgCenter _msgCenter;

        private readonly IOrganiseService _organiseService;

        /// <summary>
        /// Holds both role rights and user-to-role membership rows; they are told apart by HostType
        /// and the "ROLE:" ResId form.
        /// </summary>
        private readonly IRepository<ResourcePurview, string> _resourceRepo;

        private readonly IRoleDao _roleDao;

        private readonly IRepository<Role, int> _roleRepo;

        private readonly IUserService _userService;

        public DefaultResourceRightService(IRepository<ResourcePurview, string> resouceRepo, IRepository<Role, int> roleRepo,
            IOrganiseService organiseService, IUserService userService, IRoleDao roleDao, IUnitOfWorkContext db, IMsgCenter msgCenter)
        {
            _resourceRepo = resouceRepo;
            _roleRepo = roleRepo;
            _organiseService = organiseService;
            _userService = userService;
            _roleDao = roleDao;
            _db = db;
            _msgCenter = msgCenter;
        }

        /// <summary>
        /// Filters the combined result of GetUserAllRights, so role-inherited rights are included
        /// and checked against rightTypes too.
        /// </summary>
        IList<ResourceRightDTO> IResourceRightService.GetUserRights(IEnumerable<string> userIds, IEnumerable<string> rightTypes)
        {
            return ((IResourceRightService)this).GetUserAllRights(userIds).Where(x => rightTypes.Contains(x.ResourceIdType)).ToList();
        }

        /// <summary>
        /// Returns the users' direct rows with every "ROLE:x" membership row replaced by the rows
        /// role x hosts. For example, if u1 holds "ROLE:7" and "Fabc", and role 7 holds "M12", the
        /// result is "Fabc" and "M12". Results for several users are merged into one list.
        /// </summary>
        IList<ResourceRightDTO> IResourceRightService.GetUserAllRights(IEnumerable<string> userIds)
        {
            var list = this._resourceRepo.Find(x => x.HostType == "USER" && userIds.Contains(x.HostId)).ToList();
            //需要去掉同角色的资源
            var rolerelation = list.Where(x => x.ResId.Contains(':')).ToList();
            // Distinct by ResId collapses the same membership held by several users, so
            // ToDictionary sees each role id once. The key is the text after the first colon and
            // Type is the text before it, e.g. "ROLE:7" gives key "7" and Type "ROLE".
            var rolesIds =
                rolerelation.Distinct(
                    new GeneralEqualityComparer<ResourcePurview, string>(x => x.ResId)).Select(
                        x => new { Type = x.ResId.Split(':')[0], Id = x.ResId.Split(':')[1] }).
                        ToDictionary(x => x.Id);
            // Loads rows hosted by any linked id, then keeps only those whose HostType matches the
            // prefix of the link that named that id.
            var qureyroleres = (from x in this._resourceRepo.Find(x => rolesIds.Keys.Contains(x.HostId)).ToList() where x.HostType == rolesIds[x.HostId].Type select x);

            // Except removes the membership rows themselves, so only real resource rights reach
            // the DTO conversion.
            return list.Except(rolerelation).Concat(qureyroleres).Select(x => x.ConvertToResourceRightItem()).ToList();
        }

        RoleDTO IResourceRightService.GetRole(string roleId)
        {
            // int.Parse throws on a non-numeric roleId; a numeric id with no matching role returns
            // null instead.
            var role = _roleRepo.Get(int.Parse(roleId));
            if (role == null)
            {
                return null;
            }
            var orgItem = _organiseService.GetOrganization(role.OrganiseId);
            return role.ConvertToRoleItem(orgItem);
        }

        /// <summary>
        /// Removes the role's rows whose ResId starts with the given prefix, then commits and sends
        /// the update message.
        /// </summary>
        void IResourceRightService.DeleteRoleRightWithType(string roleId, string rightType)
        {
            foreach (var x in _resourceRepo.Find(x => x.HostId == roleId && x.HostType == "ROLE" && x.ResId.StartsWith(rightType)).ToList())
            {
                _resourceRepo.Remove(x);
            }
            _resourceRepo.UnitOfWork.Commit();
            _msgCenter.SendMsg(this, new ResourcePurviewUpdateMsg());
        }

        /// <summary>
        /// Removes every right the role hosts; users' membership rows pointing at the role are left
        /// in place.
        /// </summary>
        void IResourceRightService.DeleteRoleRights(string roleId)
        {
            foreach (var x in _resourceRepo.Find(x => x.HostId == roleId && x.HostType == "ROLE").ToList())
            {
                _resourceRepo.Remove(x);
            }
            _resourceRepo.UnitOfWork.Commit();
            _msgCenter.SendMsg(this, new ResourcePurviewUpdateMsg());
        }

        /// <summary>
        /// The ToList before Select runs the repository query first, so the DTO conversion happens
        /// in memory.
        /// </summary>
        IList<ResourceRightDTO> IResourceRightService.GetRoleAllRights(IEnumerable<string> roleIds)
        {
            return this._resourceRepo.Find(x => roleIds.Contains(x.HostId) && x.HostType == "ROLE").ToList().Select(x => x.ConvertToResourceRightItem()).ToList();
        }

        IList<ResourceRightDTO> IResourceRightService.GetRoleRights(IEnumerable<string> roleIds, IEnumerable<string> rightTypes)
        {
            return ((IResourceRightService)this).GetRoleAllRights(roleIds).Where(x => rightTypes.Contains(x.ResourceIdType)).ToList();
        }

        void IResourceRightService.SaveRoleRight(string roleId, string rightType, string resId, string purview)
        {
            SaveRoleRight(roleId, rightType, resId, purview);
        }

        /// <summary>
        /// Rights for an organisation are stored on its all-users role, which is created on first
        /// use if it is missing.
        /// </summary>
        void IResourceRightService.SaveOrganiseRight(string orgId, string rightType, string resId, string purview)
        {
            var role = GetRoleForAllOrganiseUsers(orgId);
            SaveRoleRight(role.Id, rightType, resId, purview);
        }

        /// <summary>
        /// Always throws a NotSupportedException wrapped by the ExceptionManager.
        /// </summary>
        void IResourceRightService.SaveDepartmentRight(string deptId, string rightType, string resId, string purview)
        {
            throw ExceptionManager.Instance
                .CreateException(new NotSupportedException());
        }

        void IResourceRightService.DeleteRoleRightWithResId(string roleId, string rightType, string residValue)
        {
            // The one-character right type prefix is matched by StartsWith and the value after it
            // by Substring(1).
            foreach (var x in
                _resourceRepo.Find(
                    a =>
                        a.HostId == roleId && a.HostType == "ROLE" &&
                        a.ResId.StartsWith(rightType) && a.ResId.Substring(1) == residValue).ToList())
            {
                _resourceRepo.Remove(x);
            }
            _resourceRepo.UnitOfWork.Commit();
            _msgCenter.SendMsg(this, new ResourcePurviewUpdateMsg());
        }

        /// <summary>
        /// Delegates to the single-argument overload with the user id.
        /// </summary>
        public void DeleteCreateUser(string useId, IEnumerable<string> roleIds)
        {
            DeleteCreateUser(useId);
        }

        /// <summary>
        /// Removes every row keyed "F" plus businessId, whatever its host type, then commits.
        /// </summary>
        void IResourceRightService.DeleteCreateRightByBusinessId(string businessId)
        {
            var resid = string.Format("F{0}", businessId);
            _resourceRepo.Find(a => a.ResId == resid).ForEach(a =>
            {
                _resourceRepo.Remove(a);
            });
            _resourceRepo.UnitOfWork.Commit();
        }

        /// <summary>
        /// Adds a membership row linking the user to the role. If that link already exists, it
        /// returns without committing or sending a message.
        /// </summary>
        void IResourceRightService.SaveUserRole(string userId, string roleId)
        {
            if (
                _resourceRepo.Find(x => x.HostId == userId && x.ResId == "ROLE:" + roleId && x.HostType == "USER").Count()
                    > 0)
            {
                return;
            }
            // The Id is a new GUID in "N" format, i.e. 32 hex digits without hyphens.
            var n = new ResourcePurview { HostId = userId, HostType = "USER", Id = Guid.NewGuid().ToString("N"), Purview = "Inherit", ResId = "ROLE:" + roleId };
            _resourceRepo.Add(n);
            _resourceRepo.UnitOfWork.Commit();
            _msgCenter.SendMsg(this, new ResourcePurviewUpdateMsg());
        }

        /// <summary>
        /// Removes all users' membership in the role.
        /// </summary>
        void IResourceRightService.DeleteRoleUsers(string roleId)
        {
            RemoveResourcePurview(roleId);
        }

        /// <summary>
        /// Removes membership only for users of the given organisation, or for all users when orgId
        /// is null.
        /// </summary>
        void IResourceRightService.DeleteRoleUsers(string roleId, string orgId)
        {
            RemoveResourcePurview(roleId, orgId);
        }

        void IResourceRightService.DeleteRoleUsers(IEnumerable<string> roleIds)
        {
            roleIds.ForEach(RemoveResourcePurview);
        }

        /// <summary>
        /// Removes the rows for resid whose host type is one of ownertypes. With an empty
        /// ownertypes array, every row for resid is removed.
        /// </summary>
        void IResourceRightService.DeleteResourceOwner(string resid, params string[] ownertypes)
        {
            var query = this._resourceRepo.Find(x => x.ResId == resid).AsQueryable();
            // Owner types are upper-cased before matching, so "role" matches the stored "ROLE".
            var ownertypesUp = ownertypes.Select(x => x.ToUpper()).AsEnumerable();
            if (ownertypes != null && ownertypes.Length > 0)
            {
                query = query.Where(x => ownertypesUp.Contains(x.HostType));
            }
            foreach (var rp in query.ToList())
            {
                this._resourceRepo.Remove(rp);
            }
            this._resourceRepo.UnitOfWork.Commit();
            this._msgCenter.SendMsg(this, new ResourcePurviewUpdateMsg());
        }

        /// <summary>
        /// Delegates to the private single-argument overload with the user id.
        /// </summary>
        public void AddCreateUser(string userId, IEnumerable<string> roleIds)
        {
            AddCreateUser(userId);
        }

        RoleDTO IResourceRightService.GetRoleForAllOrganiseUsers(string orgid)
        {
            return GetRoleForAllOrganiseUsers(orgid);
        }

        /// <summary>
        /// Uses its own DbFactory context rather than the injected repositories. The message is
        /// sent after SaveChanges, and the new id comes from AddPosition.
        /// </summary>
        string IResourceRightService.AddRole(string roleName, string orgId, string remark)
        {
            using (IEfContext ef = DbFactory.Instance.GetDbContext())
            {
                string roleid = ef.For<IRoleDao>().AddPosition(roleName, orgId, remark);
                ef.SaveChanges();
                _msgCenter.SendMsg(this, new ResourcePurviewUpdateMsg());
                return roleid;
            }
        }

        /// <summary>
        /// Removes the roles, the rights they host, and every user's membership link to them in one
        /// SaveChanges. The update message is sent only after that save succeeds.
        /// </summary>
        void IResourceRightService.DeleteRoles(params string[] roleids)
        {
            IList<int> ids;
            try
            {
                // Any conversion failure is rethrown through the ExceptionManager with the
                // original exception attached.
                ids = roleids.Select(x => Cast.To(x, 0)).ToList();
            }
            catch (System.Exception e)
            {
                throw ExceptionManager.Instance.CreateException(e, "删除角色是遇到错误，穿入的roleid转换为int时出错。");
            }


            using (IEfContext ef = DbFactory.Instance.GetDbContext())
            {
                //删除角色本身
                ef.List<Role>().RemoveRange(x => ids.Contains(x.Id));
                //删除角色的相关的资源权限项
                ef.List<ResourcePurview>().RemoveRange(x => roleids.Contains(x.HostId) && x.HostType == "ROLE");
                // Membership rows carry the role as "ROLE:" plus its id, so ids 3 and 9 give
                // "ROLE:3" and "ROLE:9".
                List<string> resids = roleids.Select(x => string.Format("ROLE:{0}", x)).ToList();
                ef.List<ResourcePurview>().RemoveRange(x => resids.Contains(x.ResId));
                ef.SaveChanges();
            }

            _msgCenter.SendMsg(this, new ResourcePurviewUpdateMsg());
        }

        /// <summary>
        /// Updates the name, organisation and remark of an existing role and returns the id that
        /// was passed in.
        /// </summary>
        string IResourceRightService.ModifyRole(string roleid, string rolename, string organiseid, string remark)
        {
            int idvalue;

            // A non-numeric id is rejected before any lookup, wrapped as an
            // ArgumentOutOfRangeException.
            if (!int.TryParse(roleid, out idvalue))
            {
                throw ExceptionManager.Instance.CreateException(new ArgumentOutOfRangeException("roleid"),
                    "修改岗位信息时，传入的岗位Id不能转换为int类型。");
            }

            var role = _roleRepo.Where(x => x.Id == idvalue).FirstOrDefault();

            if (role == null)
            {
                throw ExceptionManager.Instance.CreateException(
                    new EntityNotFoundException<Role>(roleid, null), "修改岗位时，没有找到对应岗位Id的岗位信息。");
            }

            role.RoleName = rolename;
            role.OrganiseId = organiseid;
            role.Remark = remark;
            // The role is tracked by the repository's unit of work, so the commit saves the
            // assigned fields.
            _roleRepo.UnitOfWork.Commit();
            _msgCenter.SendMsg(this, new ResourcePurviewUpdateMsg());
            return roleid;
        }

        /// <summary>
        /// Removes only this user's membership row for the role; the role and its rights stay.
        /// </summary>
        void IResourceRightService.DeleteUserRole(string roleid, string userid)
        {
            using (IEfContext ef = DbFactory.Instance.GetDbContext())
            {
                ef.List<ResourcePurview>()
                    .RemoveRange(x => x.HostId == userid && x.HostType == "USER" && x.ResId == "ROLE:" + roleid);
                ef.SaveChanges();
            }
            _msgCenter.SendMsg(this, new ResourcePurviewUpdateMsg());
        }

        IList<ResourceRightDTO> IResourceRightService.GetResourceOwners(string resourceId, string resourceType)
        {
            using (IEfContext ef = DbFactory.Instance.GetDbContext())
            {
                // The key is the type prefix followed by the id, so type "F" and id "42" match
                // ResId "F42".
                string resid = resourceType + resourceId;
                return
                    ef.List<ResourcePurview>()
                      .Where(x => x.ResId == resid)
                      .ToList().Select(x => x.ConvertToResourceRightItem())
                      .ToList();
            }
        }
        IList<UserDTO> IResourceRightService.GetResourceOwnedUsers(string resId, string resourceTypeCode, string operationCode)
        {
            // The users holding the right directly, and the users of the roles holding it.
            var resid = resourceTypeCode + resId;
            // With resid "F42" and operationCode "CRED", a ROLE row hosted by 7 yields the link
            // "ROLE:7", and each USER row holding that link adds its HostId. Distinct then drops
            // users found both directly and through a role.
            var owners = _resourceRepo.Find(x => x.ResId == resid && x.Purview == operationCode).ToList();
            var roleLinks = owners.Where(x => x.HostType == "ROLE").Select(x => "ROLE:" + x.HostId).ToList();
            var userIds = owners.Where(x => x.HostType == "USER").Select(x => x.HostId)
                .Concat(_resourceRepo.Find(x => x.HostType == "USER" && roleLinks.Contains(x.ResId)).Select(x => x.HostId).ToList());
            return _userService.GetUsers(userIds.Distinct().ToArray());
        }

        /// <summary>
        /// Returns the role rows with purview CRED on "F" plus businessid.
        /// </summary>
        IList<ResourceRightDTO> IResourceRightService.GetRoleRightsByBusinessid(string businessid)
        {
            using (IEfContext ef = DbFactory.Instance.GetDbContext())
            {
                string resid = "F" + businessid;
                return
                    ef.List<ResourcePurview>()
                    .Where(x => x.ResId == resid && x.HostType == "ROLE" && x.Purview == "CRED")
                    .ToList().Select(x => x.ConvertToResourceRightItem())
                    .ToList();
            }
        }

        /// <summary>
        /// Removes the user's membership rows found by GET_CRED_DEP_USER_RES through the shared _db
        /// context. No Commit or SaveChanges is called here.
        /// </summary>
        public void DeleteCreateUser(string userId)
        {
            // userId is the query's only argument and fills the :userId parameter; only the row
            // ids are kept.
            var resIdList = _db.Context.SqlQuery<ResourcePurview>(GET_CRED_DEP_USER_RES, userId).Select(x => x.Id).ToList();

            if (!resIdList.Any())
            {
                return;
            }
            // Returning early when nothing matches also skips the update message.
            _db.Context.List<ResourcePurview>().RemoveRange(x => resIdList.Contains(x.Id));

            _msgCenter.SendMsg(this, new ResourcePurviewUpdateMsg());
        }

        /// <summary>
        /// Maps the user to each role that GET_CRED_DEP_ROLE_RES returns, through the shared _db
        /// context.
        /// </summary>
        private void AddCreateUser(string userId)
        {
            var deps = _db.Context.SqlQuery<ResourcePurview>(GET_CRED_DEP_ROLE_RES).ToList();
            if (!deps.Any())
            {
                return;
            }
            // The query yields one row per matching right, so a role holding several such rights
            // is passed to MapUserRole once per row.
            foreach (var resourcePurview in deps)
            {
                _db.Context.For<IRoleDao>(_roleDao)
                    .MapUserRole(userId, resourcePurview.HostId);
            }

            _msgCenter.SendMsg(this, new ResourcePurviewUpdateMsg());
        }

        /// <summary>
        /// Stores a role right as the one-character rightType followed by resId, e.g. "F" and "42"
        /// give "F42", unless the same value and purview already exist for that type.
        /// </summary>
        private void SaveRoleRight(string roleId, string rightType, string resId, string purview)
        {
            // rightType must be exactly one character, because the ResId layout and
            // DeleteRoleRightWithResId's Substring(1) both rely on a single-character prefix.
            if (string.IsNullOrEmpty(rightType) || rightType.Length != 1)
            {
                throw new ArgumentOutOfRangeException("参数rightType不满足要求");
            }
            // The duplicate check goes through GetRoleRights, so it compares the converted DTO's
            // ResourceIdValue and Purview rather than the raw ResId.
            if (((IResourceRightService)this).GetRoleRights(new[] { roleId }, new[] { rightType }).Where(x => x.ResourceIdValue == resId && x.Purview == purview).ToList().Count > 0)
            {
                return;
            }
            var n = new ResourcePurview { HostId = roleId, HostType = "ROLE", Id = Guid.NewGuid().ToString("N"), Purview = purview, ResId = rightType + resId };
            _resourceRepo.Add(n);
            _resourceRepo.UnitOfWork.Commit();
            _msgCenter.SendMsg(this, new ResourcePurviewUpdateMsg());
        }

        /// <summary>
        /// Removes every USER row linking to the role, then commits and sends the update message.
        /// </summary>
        private void RemoveResourcePurview(string roleId)
        {
            var resid = string.Format("{0}{1}", "ROLE:", roleId);
            foreach (var x in _resourceRepo.Find(x => x.ResId == resid && x.HostType == "USER").ToList())
            {
                _resourceRepo.Remove(x);
            }
            _resourceRepo.UnitOfWork.Commit();
            _msgCenter.SendMsg(this, new ResourcePurviewUpdateMsg());
        }

        /// <summary>
        /// The user id list is a lazy Select, enumerated only when the filtered query runs.
        /// </summary>
        private void RemoveResourcePurview(string roleId, string orgId)
        {
            var useridList = _userService.GetOrganizationUsers(orgId).Select(x => x.Id);
            var resid = string.Format("{0}{1}", "ROLE:", roleId);
            IList<ResourcePurview> l;
            // A null orgId removes the link for all users, the same as the single-argument
            // overload.
            if (orgId == null)
            {
                l = _resourceRepo.Find(x => x.ResId == resid && x.HostType == "USER").ToList();
            }
            else
            {
                l =
                    _resourceRepo.Find(x => x.ResId == resid && x.HostType == "USER" && useridList.Contains(x.HostId)).ToList();
            }
            foreach (var x in l)
            {
                _resourceRepo.Remove(x);
            }
            _resourceRepo.UnitOfWork.Commit();
            _msgCenter.SendMsg(this, new ResourcePurviewUpdateMsg());
        }

        /// <summary>
        /// Returns the organisation's all-users role, creating it through the role DAO if none is
        /// recorded yet.
        /// </summary>
        private RoleDTO GetRoleForAllOrganiseUsers(string orgid)
        {

            var org = _organiseService.GetOrganization(orgid);

            // Fails when no organisation has this id, before any role is looked up or created.
            AssertExt.ShouldNotDefault(org, string.Format("不存在对应Id的机构。orgid：{0}", orgid));

            using (IEfContext ef = DbFactory.Instance.GetDbContext())
            {
                string roleidvalue = ef.For<IRoleDao>(_roleDao).GetRoleIdForAllOrganiseUsers(orgid);
                if (string.IsNullOrEmpty(roleidvalue))
                {
                    try
                    {
                        // create role role id
                        roleidvalue = ef.For<IRoleDao>(_roleDao).AddRoleForAllOrganiseUsers(orgid);
                        // The new role is saved at once, so the lookup below can read it back in
                        // the same context. Any failure is wrapped with the orgid.
                        ef.SaveChanges();
                    }
                    catch (System.Exception ex)
                    {
                        throw ExceptionManager.Instance.CreateException(ex, string.Format("在自动为机构创建机构内一般用户角色时出错！orgid:{0}", orgid));
                    }
                }
                // The DAO returns the id as a string; it is converted to int to match Role.Id.
                var roleid = Cast.To(roleidvalue, 0);

                var role = ef.List<Role>().FirstOrDefault(x => x.Id == roleid);
                // Fails when the id from the DAO names no role.
                AssertExt.ShouldNotDefault(role, string.Format("不存在对应Id的角色.roleid:{0}", roleidvalue));
                return role.ConvertToRoleItem(org);
            }
        }
    }
}
