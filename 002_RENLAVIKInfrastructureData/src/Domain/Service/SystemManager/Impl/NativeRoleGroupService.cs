/*
 * Manages roles and the assignment of users to roles, using a database context opened from
 * DbFactory in each method and disposed before it returns, so no state is kept between calls apart
 * from the injected services. Role queries filter Entity.Role rows by organisation, role type and
 * Id range, convert them to view models in memory, and fill type names from the code list named
 * "角色类别". Role membership is stored as ResourcePurview rows with a USER host, a ResId built from
 * the role id, and an INHERIT purview. Methods that change these rows or delete a role send a
 * ResourcePurviewUpdateMsg through the message center after the context is saved and disposed.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using RENLAVIK.InfrastructureData.Domain.Dao.Interface;
using RENLAVIK.InfrastructureData.Domain.Service.MsgCenter.Interface;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using RENLAVIK.InfrastructureData.Entity;
using TAP.Persistence;
using RENLAVIK.InfrastructureData.Domain.Exception;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.Extension;
using RENLAVIK.InfrastructureData.PartialInterface;
using TAP.Utility;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Impl
{
    /// <summary>
    /// 角色管理服务
    /// </summary>
    internal class NativeRoleGroupService : IManageRoleGroupService
    {
        /// <summary>
        /// 编码服务
        /// </summary>
        private readonly IManageCodeService _codeService;

        /// <summary>
        /// 消息中心
        /// </summary>
        private readonly IMsgCenter _msgCenter;

        /// <summary>
        /// Used to list the users of an organisation, to look up a single organisation or user, and
        /// to find organisations by region code.
        /// </summary>
        private readonly IOrganizationFullService _organiseFullService;

        /// <summary>
        /// 角色名值转换器
        /// </summary>
        private readonly INameValueColloectionConverter<Entity.Role> _roleConverter;

        /// <summary>
        /// 角色管理服务
        /// </summary>
        /// <param name="codeService">编码服务</param>
        public NativeRoleGroupService(IManageCodeService codeService,IMsgCenter msgCenter,IOrganizationFullService organiseFullService, INameValueColloectionConverter<Entity.Role> roleConverter)
        {
            _codeService = codeService;
            _msgCenter = msgCenter;
            _organiseFullService = organiseFullService;
            _roleConverter = roleConverter;
        }

        /// <summary>
        /// 获取指定机构下的所有角色
        /// </summary>
        /// <returns></returns>
        IList<RoleViewModel> IManageRoleGroupService.GetRolesByOrganiseId(string orgId)
        {
            using (IEfContext dbContext = DbFactory.Instance.GetDbContext())
            {
                // ToList runs the query before Select, so ConvertToRoleViewModel runs on loaded
                // entities rather than being translated into the query. Administrator-type roles
                // are never listed here.
                var roles = dbContext.List<Entity.Role>().Where(x => x.OrganiseId == orgId && x.RoleTypeId!=(int?)DefaultRoleType.Administrator).OrderBy(x => x.OrderNo).ToList().Select(x => x.ConvertToRoleViewModel()).ToList();
                FillRoleTypeName(roles);
                return roles;
            }
        }

        /// <summary>
        /// 获取单位管理员角色
        /// </summary>
        /// <returns></returns>
        RoleViewModel IManageRoleGroupService.GetMaintainerRole()
        {
            using (IEfContext dbContext = DbFactory.Instance.GetDbContext())
            {
                // Returns the organisation administrator role with the lowest OrderNo, or null
                // when none exists. RoleTypeName is not filled for this result, unlike the list
                // methods.
                return dbContext.List<Entity.Role>().Where(x => x.RoleTypeId == (int?) DefaultRoleType.OrganiseAdministrator)
                    .OrderBy(x => x.OrderNo).ToList().Select(x => x.ConvertToRoleViewModel()).FirstOrDefault();
            }
        }

        /// <summary>
        /// 获取系统角色
        /// </summary>
        /// <returns></returns>
        IList<RoleViewModel> IManageRoleGroupService.GetSystemRoles()
        {
            using (IEfContext dbContext = DbFactory.Instance.GetDbContext())
            {
                // System roles are those with Id below 100. GetGlobalRoles takes Id above 99, so a
                // role can appear in only one of the two lists.
                var roles =
                    dbContext.List<Entity.Role>()
                        .Where(x => x.Id < 100 && x.RoleTypeId != (int?)DefaultRoleType.Administrator)
                        .OrderBy(x => x.OrderNo).ToList()
                        .Select(x => x.ConvertToRoleViewModel())
                        .ToList();
                FillRoleTypeName(roles);
                return roles;
            }
        }

        /// <summary>
        /// 获取全局角色
        /// </summary>
        /// <returns></returns>
        IList<RoleViewModel> IManageRoleGroupService.GetGlobalRoles()
        {
            using (IEfContext dbContext = DbFactory.Instance.GetDbContext())
            {
                // Global roles are non-system roles (Id 100 and up) that belong to no
                // organisation, where OrganiseId is null or the text "0".
                var roles =   dbContext.List<Entity.Role>().Where(x =>
                                x.RoleTypeId != (int?) DefaultRoleType.Administrator && x.Id > 99 &&
                                (x.OrganiseId == null || x.OrganiseId == "0"))
                            .OrderBy(x => x.OrderNo).ToList().Select(
                                x => x.ConvertToRoleViewModel()).ToList();
                FillRoleTypeName(roles);
                return roles;
            }
        }

        /// <summary>
        /// 填充角色类型名称
        /// </summary>
        /// <param name="roles"></param>
        private void FillRoleTypeName(IEnumerable<RoleViewModel> roles)
        {
            // The code list is read once per call and indexed by code Id. ToDictionary throws if
            // two codes share an Id. Roles with a null RoleTypeId, or with no matching code, keep
            // the RoleTypeName the converter gave them.
            var roleTypeDic = _codeService.GetCodeInfosByTypeName("角色类别").ToDictionary(x => x.Id, x => x.CodeName);
            foreach (var roleViewModel in roles.Where(roleViewModel=>roleViewModel.RoleTypeId !=null && roleTypeDic.ContainsKey(roleViewModel.RoleTypeId)))
            {
                roleViewModel.RoleTypeName = roleTypeDic[roleViewModel.RoleTypeId];
            }
        }

        /// <summary>
        /// 添加角色
        /// </summary>
        /// <param name="data">角色的信息</param>
        void IManageRoleGroupService.AddRole(NameValueCollection data)
        {
            // Any client-supplied Id is dropped before conversion, because the key comes from the
            // S_ROLES sequence below.
            data.Remove("Id");
            var orgId = data["OrganiseId"];
            var roleName = data["RoleName"];
            var role = _roleConverter.Convert(data);
            using (IEfContext dbContext = DbFactory.Instance.GetDbContext())
            {
                // A role name may exist only once within an organisation. The check runs before a
                // sequence value is drawn, so a rejected add uses up no number.
                var r = dbContext.Get<Entity.Role>(x => x.OrganiseId == orgId && x.RoleName == roleName);
                if (r != null)
                {
                    throw new EntityExistsException<Entity.Role>(r.Id.ToString(), null);
                }
                // int.Parse throws if the sequence value is not numeric. The new role is written
                // only by the SaveChanges that follows.
                role.Id = int.Parse(dbContext.GetSeqNextVal("S_ROLES"));
                dbContext.List<Entity.Role>().Add(role);
                dbContext.SaveChanges();
            }
        }

        /// <summary>
        /// 修改角色
        /// </summary>
        /// <param name="data">角色的信息</param>
        void IManageRoleGroupService.ModifyRole(NameValueCollection data)
        {
            // An Id is required. int.Parse throws a FormatException for text that is not an
            // integer.
            if (string.IsNullOrEmpty(data["Id"]))
            {
                throw new ArgumentNullException("Id is null");
            }
            var id = int.Parse(data["Id"]);
            using (IEfContext dbContext = DbFactory.Instance.GetDbContext())
            {
                var role = dbContext.Get<Entity.Role>(x => x.Id == id);
                if (role == null)
                {
                    throw new EntityNotFoundException<Entity.Role>(id.ToString(), null);
                }
                // FillValue copies the posted fields onto the tracked entity, so SaveChanges
                // writes them as an update.
                role.FillValue(data);
                dbContext.SaveChanges();
            }
        }


        /// <summary>
        /// 删除角色
        /// </summary>
        /// <param name="id">角色的id</param>
        void IManageRoleGroupService.DeleteRole(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException("id is null");
            }
            // The existence check uses this converted number, while the DAO below receives the
            // original string id.
            int idd = Cast.To<int>(id, 0);
            using (IEfContext dbContext = DbFactory.Instance.GetDbContext())
            {
                var entity = dbContext.Get<Entity.Role>(x => x.Id == idd);
                if (entity==null)
                {
                    throw new EntityNotFoundException<Entity.Role>(id, null);
                }
                // The delete goes through IRoleDao, and SaveChanges commits it on the same
                // context. The message is sent only if both steps complete without throwing.
                dbContext.For<IRoleDao>().DeleteRole(id);
                dbContext.SaveChanges();
            }
            _msgCenter.SendMsg(this, new ResourcePurviewUpdateMsg());
        }

        /// <summary>
        /// 保存排序的方法
        /// </summary>
        /// <param name="ids">id的列表，字符串型</param>
        void IManageRoleGroupService.OrderRoles(string[] ids)
        {
            // Stores the display order following the order of ids in the array. The work is done
            // by StaticSaveItemOrder.
            StaticSaveItemOrder.OrderItem<Entity.Role, int>(ids, 1);
        }

        /// <summary>
        /// 保存角色下所拥有用户
        /// </summary>
        /// <param name="orgids">角色下的机构id</param>
        /// <param name="userids">角色下的人员id</param>
        /// <param name="roleid">角色id</param>
        void IManageRoleGroupService.SaveUserRole(string[] orgids, string[] userids, string roleid)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                // Every membership row for this role carries this ResId, made from the ROLE
                // purview type followed by the role id.
                var resid = $"{ResourcePurviewType.ROLE}{roleid}";
                // When organisations are given, only members belonging to those organisations who
                // are missing from userids are removed. Members outside those organisations are
                // kept. With no organisations, every member missing from userids is removed.
                // Example: orgids [A], A has users u1, u2 and u3, the rows held are u1, u2 and u4,
                // and userids is [u1, u3]. Then u2 is removed, u4 is kept, u1 is already present,
                // and u3 is added.
                if (orgids.Any())
                {
                    var orgUserIds =
                        orgids.Select(x => _organiseFullService.GetOrganizationUsers(x).Select(a => a.Id).ToList())
                            .SelectMany(x => x)
                            .ToList();
                    context.List<ResourcePurview>()
                        .RemoveRange(
                            x =>
                                orgUserIds.Contains(x.HostId) && x.HostType == ResourcePurviewType.USER &&
                                x.ResId == resid &&
                                x.Purview == ResourcePurviewType.INHERIT && !userids.Contains(x.HostId));
                }
                else
                {
                    context.List<ResourcePurview>()
                        .RemoveRange(
                            x =>
                                x.HostType == ResourcePurviewType.USER && x.ResId == resid && x.Purview ==
                                ResourcePurviewType.INHERIT && !userids.Contains(x.HostId));
                }
                // These are the selected users who already have a membership row, so they are not
                // inserted a second time.
                var existingUserIds = context.List<ResourcePurview>()
                    .Where(x => x.HostType == ResourcePurviewType.USER && x.ResId == resid &&
                                x.Purview == ResourcePurviewType.INHERIT && userids.Contains(x.HostId))
                    .Select(x => x.HostId)
                    .ToList();
                // Except also drops repeated ids within userids, so each user gets at most one new
                // row.
                userids = userids.Except(existingUserIds).ToArray();
                // Each new row gets an upper-case 32-character hex GUID as its Id. That Id is what
                // DeleteUserRoles later receives.
                foreach (var rp in userids.Select(id => new ResourcePurview()
                {
                    Id = Guid.NewGuid().ToString("N").ToUpper(),
                    HostId = id,
                    HostType = ResourcePurviewType.USER,
                    ResId = resid,
                    Purview = ResourcePurviewType.INHERIT
                }))
                {
                    context.List<ResourcePurview>().Add(rp);
                }
                // All removals and insertions are committed by this one SaveChanges.
                context.SaveChanges();
            }
            _msgCenter.SendMsg(this,new ResourcePurviewUpdateMsg());
        }

        /// <summary>
        /// 获取角色下的人员
        /// </summary>
        /// <param name="roleId"></param>
        /// <param name="orgid">机构id</param>
        /// <param name="includeShiYeOrg">是否包含事业部</param>
        IList<UserRoleViewModel> IManageRoleGroupService.GetUserRoles(string roleId, string orgid,bool includeShiYeOrg)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                // The rows are matched by the literal strings "ROLE:", "USER" and "Inherit" used
                // in this query.
                var resid = $"ROLE:{roleId}";
                var userRolePruviews =
                    context.List<ResourcePurview>()
                        .Where(
                            x =>
                                x.HostType == "USER" && x.ResId == resid &&
                                x.Purview == "Inherit").ToList();
                Dictionary<string, UserDTO> orgUserList = null;
                if (!string.IsNullOrEmpty(orgid))
                {
                    var org = _organiseFullService.GetOrganization(orgid);
                    if (org != null)
                    {
                        var orgIds = new List<string>() {org.Id};
                        if(includeShiYeOrg)
                        {
                            // With includeShiYeOrg, the list is replaced by every organisation
                            // found for the organisation's region code. The starting organisation
                            // stays in the list only if that lookup returns it.
                            orgIds =
                                _organiseFullService.GetOrganisationsByDistrictCode(org.RegionCode,
                                    OrganizationNature.All).Select(x => x.Id).ToList();
                        }
                        // Aggregate has no seed, so it throws when orgIds is empty. ToDictionary
                        // throws if one user Id appears in two of the organisations.
                        orgUserList =
                            orgIds.Select(x => _organiseFullService.GetOrganizationUsers(x).ToList()).Aggregate(
                                (total, p) => total.Concat(p).ToList()).ToDictionary(x => x.Id);
                    }
                }
                var result = new List<UserRoleViewModel>();
                foreach (var x in userRolePruviews)
                {
                    var item = new UserRoleViewModel()
                    {
                        Id = x.Id,
                        UserId = x.HostId,
                        RoleId = roleId,
                    };
                    // When the user map was built it acts as a filter: assignments whose user is
                    // not in it are left out, all of them when its organisations have no users.
                    // When no orgid was given or the organisation was not found, every assignment
                    // is returned, each user fetched one by one; a user no longer found is left out.
                    if (orgUserList != null)
                    {
                        if (orgUserList.ContainsKey(item.UserId))
                        {
                            item.UserName = orgUserList[item.UserId].PersonName;
                            item.Duty = orgUserList[item.UserId].Duty;
                            item.OrderNo = orgUserList[item.UserId].OrderNo;
                            item.DepartmentName = orgUserList[item.UserId].DepartmentName;
                            result.Add(item);
                        }
                    }
                    else
                    {
                        // Without the user map, each user is fetched separately, which means one
                        // service call per assignment.
                        var p = _organiseFullService.GetUser(item.UserId);
                        if (p == null) continue;
                        item.UserName = p.PersonName;
                        item.Duty = p.Duty;
                        item.OrderNo = p.OrderNo;
                        item.DepartmentName = p.DepartmentName;
                        result.Add(item);
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// 删除角色用户关联关系
        /// </summary>
        /// <param name="ids"></param>
        void IManageRoleGroupService.DeleteUserRoles(string[] ids)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                // The ids are ResourcePurview row Ids, such as the Id values returned by
                // GetUserRoles, not user or role ids.
                context.List<ResourcePurview>().RemoveRange(x => ids.Contains(x.Id));
                context.SaveChanges();
            }
            _msgCenter.SendMsg(this, new ResourcePurviewUpdateMsg());
        }

        /// <summary>
        /// 获取角色类型
        /// </summary>
        /// <returns></returns>
        IList<RoleTypeViewModel> IManageRoleGroupService.GetRoleTypes()
        {
            // Reads the same code list as FillRoleTypeName and maps each code to an Id and name
            // pair, in the order the code service returns them.
            return _codeService.GetCodeInfosByTypeName("角色类别")
                .Select(x => new RoleTypeViewModel() {Id = x.Id, Name = x.CodeName}).ToList();
        }
    }
}
