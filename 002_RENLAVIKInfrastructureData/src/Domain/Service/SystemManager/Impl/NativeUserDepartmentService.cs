/*
 * Manages a person's posts in departments (UserDepartment rows): it lists them as views, retires,
 * adds, edits and reorders them. Each operation opens its own database context from DbFactory and
 * reaches DAOs through db.For. The retire, add and edit paths call SaveChanges once and then send
 * an OgranizationInfoUpdateMsg naming the organisation, department and post through the message
 * center. Reordering sends the same message without a save in this class.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using TAP.Assertion;
using RENLAVIK.InfrastructureData.Domain.Dao.Interface;
using RENLAVIK.InfrastructureData.Domain.Exception;
using RENLAVIK.InfrastructureData.Domain.Service.MsgCenter.Interface;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.Extension;
using TAP.Infrastructure.Dependency;
using TAP.Persistence;
using TAP.Utility;
using TAP.Utility.Exceptions;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Impl
{
    /// <summary>
    /// 本地用户服务
    /// </summary>
    internal class NativeUserDepartmentService : IManageUserDepartmentService, ISaveItemOrderService, ISoltetroComponent
    {
        #region 消息中心
        /// <summary>
        /// Resolved once per service instance from the dependency container and shared by every
        /// operation that announces organisation changes.
        /// </summary>
        private readonly IMsgCenter msgCenter = DependencyContainerFactory.Resolve<IMsgCenter>();
        private readonly IRoleDao _roleDao = DependencyContainerFactory.Resolve<IRoleDao>();
        #endregion
        /// <summary>
        /// Constructed directly instead of resolved. AddUserDepartment uses it only to look up the
        /// organisation's nature when choosing the duplicate-post error text.
        /// </summary>
        private readonly IOrganizationFullService _organizationFullService = new OrganizationFullService();
        private readonly IResourceRightService _resource = DependencyContainerFactory.Resolve<IResourceRightService>();

        IList<UserDepartmentView> IManageUserDepartmentService.GetEnableUserDeparmentByPersonId(string personId)
        {
            using (var db = DbFactory.Instance.GetDbContext())
            {
                // ToList runs the query with related entities loaded, so the projection below runs
                // in memory and its null checks cover posts without a department. Such posts get
                // DepartmentOrderNo 999999 and an empty DepartmentText. Otherwise DepartmentText
                // is the abbreviation, or the name when the abbreviation is empty. IsLeader is 1
                // only when the department's LeaderId is this person, and a null DutyOrderNo
                // becomes 0.
                return db.List<UserDepartment>().IncludeAll()
                    .Where(x => x.PersonId == personId)
                    .OrderBy(x => x.OrderNo)
                    .ToList()
                    .Select(de => new UserDepartmentView()
                    {
                        UserId = de.Id,
                        DepartmentId = de.DepartmentId,
                        DepartmentName = de.Department == null ? null : de.Department.Name,
                        Duty = de.Duty,
                        Title = de.Title,
                        PersonId = de.Person.Id,
                        UserName = de.Person.UserName,
                        OrganiseName = de.Person.Organise.Name,
                        OrderNo = de.OrderNo,
                        OrganiseNature = de.Person.Organise.Nature,
                        OrganiseId = de.Person.OrganiseId,
                        DepartmentOrderNo = de.Department == null ? 999999 : de.Department.OrderNo,
                        IsLeader = de.Department != null && de.Department.LeaderId == de.PersonId ? 1 : 0,
                        Mobile = de.Person.Mobile,
                        Tel = de.Person.Tel,
                        DutyType = de.DutyType,
                        Status = de.Status.ConvertToStatusEnum(),
                        DepartmentText = de.Department == null ? string.Empty : string.IsNullOrEmpty(de.Department.Abbr) ? de.Department.Name : de.Department.Abbr,
                        OrganiseText = de.Person.Organise.Abbr,
                        DefaultIdentity = de.DefaultIdentity,
                        DutyOrderNo = de.DutyOrderNo ?? 0
                    })
                    .GetEnable()
                    .ToList();
            }
        }

        [Obsolete]
        void IManageUserDepartmentService.DeleteUserDepartment(string id)
        {
            using (var db = DbFactory.Instance.GetDbContext())
            {
                var deletedEntity = db.Get<UserDepartment>(x => x.Id == id);
                // A missing id is reported through ExceptionManager with an
                // EntityNotFoundException rather than ignored.
                if (deletedEntity == null)
                {
                    throw ExceptionManager.Instance.CreateException(new EntityNotFoundException<UserDepartment>(id, null), "删除人员职务信息时，没有找到对应Id的职务信息");
                }
                // Retiring sets the status to Disable instead of removing the row. The department
                // leader is cleared as well when it is this post's person.
                db.For<IUserDepartmentDao>().SetUserDepartmentStatus(ModelStateEnum.Disable, x => x.Id == id);
                if (!string.IsNullOrEmpty(deletedEntity.DepartmentId) && deletedEntity.Department != null && deletedEntity.Department.LeaderId == deletedEntity.PersonId)
                {
                    db.For<IDepartmentDao>().SetLeader(deletedEntity.DepartmentId, null);
                }
                // Role records hosted by this post id under "USER" are deleted in the same
                // context, so the SaveChanges below commits them together with the status change.
                db.For<IRoleDao>(_roleDao).DeleteHost(id, "USER");
                db.SaveChanges();

                // The message is built from the entity loaded before the status change, and it is
                // sent only after SaveChanges succeeds.
                msgCenter.SendMsg(this, new OgranizationInfoUpdateMsg() { OrganiseId = deletedEntity.Person.OrganiseId, DepartmentId = deletedEntity.DepartmentId, UserId = id });
            }
        }
        [Obsolete]
        string IManageUserDepartmentService.AddUserDepartment(NameValueCollection data)
        {
            using (var database = DbFactory.Instance.GetDbContext())
            {

                // Only an IsLeader value of exactly "1" counts as true, so a missing or different
                // value leaves the department leader untouched.
                var p = new { personId = data["PersonId"], organiseId = data["OrganiseId"], departmentId = data["DepartmentId"], duty = data["Duty"], isLeader = data["IsLeader"] == "1" };

                // Duplicates are checked against enabled posts only, so a person can be added
                // again to a department whose earlier post was retired. The organisation is
                // fetched just to pick the error text: Administraion organisations get the
                // department wording and every other nature gets the institution wording.
                if (database.List<UserDepartment>().Status(ModelStateEnum.Enable).Any(x =>
                           x.PersonId == p.personId && x.DepartmentId == p.departmentId)
                    )
                {
                    var organise = _organizationFullService.GetOrganization(p.organiseId);
                    organise.ShouldNotDefault("添加职务信息时，没有找到对应的机构信息！");
                    if (organise.OrganiseNature == OrganizationNature.Administraion)
                    {
                        throw new System.Exception("此部门已有此人职务信息，无法继续添加。");
                    }
                    else
                    {
                        throw new System.Exception("此事业单位已有此人职务信息，无法继续添加。");
                    }

                }


                // The DAO receives the whole form data along with the parsed fields and returns
                // the new post id, which is also this method's result.
                var newId = database.For<IUserDepartmentDao>().AddUserDepartment(p.personId, p.departmentId, p.duty, data);

                if (p.isLeader)
                {
                    // An unknown department id fails here, before any leader change. SetLeader
                    // then makes this person the department's leader.
                    var dept = database.List<Department>().FirstOrDefault(x => x.Id == p.departmentId).ShouldNotDefault("部门ID无效");

                    database.List<UserDepartment>().FirstOrDefault(x => x.DefaultIdentity == 1 && x.PersonId == dept.LeaderId);

                    database.List<UserDepartment>().FirstOrDefault(x => x.DefaultIdentity == 1 && x.PersonId == p.personId);

                    database.For<IDepartmentDao>().SetLeader(p.departmentId, p.personId);


                }


                // The new post is linked to two roles: the role for all users of its organisation
                // and the common user role. The common role's Guid is formatted with "D"
                // (hyphenated digits) to match the string ids.
                var userRoleId = database.For<IRoleDao>(_roleDao).GetRoleIdForAllOrganiseUsers(p.organiseId);


                database.For<IRoleDao>(_roleDao).MapUserRole(newId, userRoleId);

                database.For<IRoleDao>(_roleDao).MapUserRole(newId, SystemRoles.CommonUserId.ToString("D"));

                // The post, the leader change and both role links are committed together in this
                // one save.
                database.SaveChanges();

              
                msgCenter.SendMsg(this, new OgranizationInfoUpdateMsg() { OrganiseId = p.organiseId, DepartmentId = p.departmentId, UserId = newId });

                return newId;
            }
        }
        [Obsolete]
        string IManageUserDepartmentService.ModifyUserDepartment(NameValueCollection data)
        {
            using (var db = DbFactory.Instance.GetDbContext())
            {
                var udid = data["UserId"];
                // UserId is removed before the collection is applied, so neither FillValue call
                // receives it.
                data.Remove("UserId");

                var leadertag = data["IsLeader"];
                var deptid = data["DepartmentId"];

                var userDepartment = db.Get<UserDepartment>(d => d.Id == udid);

                if (userDepartment == null)
                {
                    // An unknown post id returns an empty string instead of throwing.
                    return string.Empty;
                }

                userDepartment.Person.FillValue(data);
                userDepartment.FillValue(data);
                // First throws InvalidOperationException when no department matches, so no leader
                // change happens in that case. Example: with flag "0" and this person as leader,
                // the leader is set to null; with flag "0" and another leader, SetLeader is not
                // called.
                deptid = db.List<Department>().First(x => x.Id == deptid).Id;

                // A flag of "1" makes this person the leader; otherwise the leader is cleared only when
                // it is this person.
                if (leadertag == "1" || db.Get<Department>(x => x.Id == deptid).LeaderId == userDepartment.PersonId)
                    db.For<IDepartmentDao>().SetLeader(deptid, leadertag == "1" ? userDepartment.PersonId : null);

                db.SaveChanges();

                // Sent after the save, with the person's organisation and the post's current
                // department.
                msgCenter.SendMsg(this, new OgranizationInfoUpdateMsg() { OrganiseId = userDepartment.Person.OrganiseId, DepartmentId = userDepartment.DepartmentId, UserId = userDepartment.Id });
                return userDepartment.Id;
            }
        }

        void ISaveItemOrderService.OrderItem(string superId, string[] orderIds)
        {
            using (var db = DbFactory.Instance.GetDbContext())
            {
                // The order of the ids in the array is handed to the OrderItem extension together
                // with the value 1.
                orderIds.OrderItem<UserDepartment, string>(1);
                // Any one post from the list stands for the whole reordering, and its organisation
                // and department go into the single update message.
                var userDepartment = db.List<UserDepartment>().FirstOrDefault(x => orderIds.Contains(x.Id));
                msgCenter.SendMsg(this, new OgranizationInfoUpdateMsg() { OrganiseId = userDepartment.Person.OrganiseId, DepartmentId = userDepartment.DepartmentId, UserId = userDepartment.Id });
            }
        }
    }
}
