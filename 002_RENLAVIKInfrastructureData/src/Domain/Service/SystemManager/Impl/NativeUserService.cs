/*
 * Manages people, their department posts and the accounts and roles tied to them. A post is a
 * UserDepartment row, and its Id serves as the user id in GetUser, OrderItem and the messages.
 * Reads each open a short-lived DbFactory context. AddPerson, ModifyPerson, DeletePerson and
 * ModifyPersonWitdDutys work in the shared _unitOfWork context, where DAO calls stage changes that
 * one SaveChanges or Save then commits. After those writes, the service sends
 * OgranizationInfoUpdateMsg for the affected organisation, department, person or post, and
 * AllAccountInfoUpdateMsg after every write except DeletePerson and OrderItem. DeletePerson and
 * ModifyPersonWitdDutys pass ModelStateEnum.Disable to the DAOs' status setters rather than
 * removing rows.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Entity;
using System.Linq;
using TAP.Assertion;
using RENLAVIK.InfrastructureData.DbContext;
using RENLAVIK.InfrastructureData.Domain.Dao.Interface;
using RENLAVIK.InfrastructureData.Domain.Service.MsgCenter.Interface;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.Extension;
using RENLAVIK.InfrastructureData.PartialInterface;
using TAP.Infrastructure.Dependency;
using TAP.Persistence;
using TAP.Utility;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Impl
{
    /// <summary>
    /// Serves both user management and ordering of posts; each dependency is resolved once per
    /// instance in the field initialisers.
    /// </summary>
    class NativeUserService : IManageUserService, ISaveItemOrderService, ISoltetroComponent
    {

        private readonly IMsgCenter _msgCenter = DependencyContainerFactory.Resolve<IMsgCenter>();
        private readonly IRoleDao _roleDao = DependencyContainerFactory.Resolve<IRoleDao>();
        
        /// <summary>
        /// Constructed directly rather than resolved from the container; only AddPerson uses it, to
        /// find ancestor organisations.
        /// </summary>
        private readonly IOrganizationFullService _organizationFullService = new OrganizationFullService();

        #region Native

        /// <summary>
        /// The write methods take Context from here and do not dispose it, so their staged changes
        /// belong to this unit of work.
        /// </summary>
        private readonly IUnitOfWorkContext _unitOfWork = DependencyContainerFactory.Resolve<IUnitOfWorkContext>();
        private readonly IManageDepartmentSerice _mDeptService = DependencyContainerFactory.Resolve<IManageDepartmentSerice>();
        bool IManageUserService.IdcdExists(string idcd, string orgid)
        {
            using (IEfContext context = DbFactory.Instance.GetDbContext())
            {
                // With no orgid, any Person row with this Idcd counts, whatever its posts. With an
                // orgid, the person must also hold a post that passes the Status filter for
                // ModelStateEnum.Enable.
                if (string.IsNullOrEmpty(orgid))
                {
                    return context.List<Person>().Any(x => x.Idcd == idcd);
                }
                return context.List<UserDepartment>().Include(x => x.Person).Status(ModelStateEnum.Enable).Any(x => x.Person.OrganiseId == orgid && x.Person.Idcd == idcd);
            }
        }

        UserViewModel IManageUserService.GetUserByIdcd(string idcd, string orgid)
        {
            using (IEfContext context = DbFactory.Instance.GetDbContext())
            {
                // A person with several matching posts yields only the first found; no ordering is
                // applied.
                return context.List<UserDepartment>().Status(ModelStateEnum.Enable).FirstOrDefault(x => x.Person.Idcd == idcd && x.Person.OrganiseId == orgid).ConvertToUserViewModel();
            }
        }

        IList<UserViewModel> IManageUserService.GetUsersByOrginaseId(string orgId)
        {
            using (IEfContext context = DbFactory.Instance.GetDbContext())
            {
                // Posts are sorted by OrderNo and loaded without tracking, because they are only
                // converted.
                List<UserDepartment> userList = context.List<UserDepartment>().IncludeAll().Status(ModelStateEnum.Enable).Where(x => x.Person.OrganiseId == orgId).OrderBy(x => x.OrderNo).AsNoTracking().ToList();

                // The enum is turned into its numeric text outside the query, so the filter below
                // compares against a plain string.
                string statusStr = ModelStateEnum.Enable.ToFormatString("D");
                // Picks enabled people of the organisation with no enabled post. This includes
                // people with no posts at all, because All is true on an empty set.
                List<Person> personList = context.List<Person>().IncludeAll().Status(ModelStateEnum.Enable).Where(x => x.OrganiseId == orgId
                    && x.UserDepartments.All(a => a.Status != statusStr)
                    ).AsNoTracking().ToList();
                // Posts come first in OrderNo order, then the people without posts. A person with
                // two posts appears twice, e.g. posts P1 (order 1) and P2 (order 2) plus a person
                // Q without posts give P1, P2, Q.
                return userList.Select(x =>
                {
                    return x.ConvertToUserViewModel();
                }).ToList().Concat(personList.Select(x =>
                {
                    return x.ConvertViewModel<Person, UserViewModel>();
                })).ToList();
            }
        }
        IList<UserViewModel> IManageUserService.GetUsersByDepartmentId(string deptId)
        {
            using (IEfContext context = DbFactory.Instance.GetDbContext())
            {
                // These entities are tracked, unlike the lists in GetUsersByOrginaseId.
                List<UserDepartment> deptList = context.List<UserDepartment>().IncludeAll().Status(ModelStateEnum.Enable).Where(x => x.DepartmentId == deptId).OrderBy(x => x.OrderNo).ToList();
                return deptList.Select(x =>
                {
                    return x.ConvertToUserViewModel();
                }).ToList();
            }
        }

        UserViewModel IManageUserService.GetUser(string userId)
        {
            using (IEfContext context = DbFactory.Instance.GetDbContext())
            {
                // userId is a UserDepartment id, not a Person id; an unknown id returns null.
                UserDepartment userDepartment= context.Get<UserDepartment>(x => x.Id == userId);
                if (userDepartment == null)
                    return null;
                return userDepartment.ConvertToUserViewModel();
            }
        }

        string IManageUserService.AddPerson(NameValueCollection data)
        {
            var context = _unitOfWork.Context;
            // The person, account, post and role links below are all staged in the shared context
            // and written by the single SaveChanges near the end.
            data.ValuesNotNull("OrganiseId", "UserName", "LoginId");
            var param = new
            {
                OrgId = data["OrganiseId"],
                UserName = data["UserName"],
                Idcd = data["Idcd"],
                LoginId = data["LoginId"],
                DepartmentId = data["DepartmentId"],
                Duty = data["Duty"],
                IsLeader = data["IsLeader"] == "1"
            };
            #region 添加人员和账号
            // The whole collection also goes to the DAO, so it can read further fields from it.
            Person person = context.For<IUserDao>().AddPerson(param.UserName, param.Idcd, data);
            // The reset flag is added after AddPerson has run and before AddAccount receives data.
            // It follows the ResetPasswordWhenFirstLoginInForNewAccount setting and is "0" by
            // default.
            data.Add("ResetPwdByNextLoginTime", AppSettingCache.Get<bool>("ResetPasswordWhenFirstLoginInForNewAccount", false) ? "1" : "0");

            var accId = context.For<IAccountDao>().AddAccount(param.UserName, param.LoginId, null, data);
            // Links the person to the account just created.
            person.AccountId = accId;
            #endregion
            #region 添加人员部门关系
            if (!string.IsNullOrEmpty(param.DepartmentId))
            {
                // The returned post id is what the leader setting and role links below attach to.
                string userDepartmentId = context.For<IUserDepartmentDao>().AddUserDepartment(person.Id, param.DepartmentId, param.Duty, data);
                
                if (param.IsLeader)
                {
                    // IsLeader is true only when the submitted value is exactly "1".
                    _mDeptService.SetLeader(param.DepartmentId, person.Id, userDepartmentId);
                }
                var orgs = _organizationFullService.GetAncestorOrganizations(person.OrganiseId, true).Where(x => x.OrganiseNature == OrganizationNature.Administraion);
                //业务团队只能是一级机构，所以如果只有两个行政机构，那肯定是一级了
                var org = orgs.Count() == 2 ? orgs.First(x => x.Id == person.OrganiseId) : orgs.First();
                org.ShouldNotDefault(string.Format("添加人员时，找不到对应id的机构。id:{0}", person.OrganiseId));
                // A post in a real department gets two roles: the role shared by all users of the
                // chosen organisation and the common user role.
                var roleId = context.For<IRoleDao>(_roleDao).GetRoleIdForAllOrganiseUsers(org.Id);
                context.For<IRoleDao>(_roleDao).MapUserRole(userDepartmentId, roleId);
                context.For<IRoleDao>(_roleDao).MapUserRole(userDepartmentId, SystemRoles.CommonUserId.ToString("D"));
            }
            else
            {
                // A person without a department still gets a post, in the virtual department, so
                // the common user role has a post id to map to.
                string userDepartmentId = SaveVirtulDepartmentUserDepartment(person.Id);
                context.For<IRoleDao>(_roleDao).MapUserRole(userDepartmentId, SystemRoles.CommonUserId.ToString("D"));
            }
            #endregion
            // This save is what writes the staged rows; the messages are sent only after it
            // returns.
            context.SaveChanges();

            _msgCenter.SendMsg(this, new OgranizationInfoUpdateMsg() 
            {
                OrganiseId = param.OrgId,
                DepartmentId = param.DepartmentId,
                PersonId=person.Id
            });
            _msgCenter.SendMsg(this, new AllAccountInfoUpdateMsg());
            return person.Id;
        }
        private string SaveVirtulDepartmentUserDepartment(string personId)
        {
            // Adds the post to the shared context without saving; the caller's SaveChanges writes
            // it. The Id comes from the S_USERDEPARTMENT sequence at once, so callers can map
            // roles to it before the row exists.
            var context = _unitOfWork.Context;
            UserDepartment entity = new UserDepartment
            {
                Id = context.GetSeqNextVal("S_USERDEPARTMENT"),
                DepartmentId = SystemManagerAccount.VirtualDepartmentId,
                Status = ModelStateEnum.Enable.ToFormatString("D"),
                StatusTime = DateTime.Now,
                OrderNo = 0,
                PersonId = personId,
                DutyType = null
            };
            context.List<UserDepartment>().Add(entity);
            return entity.Id;
        }

        string IManageUserService.ModifyPerson(NameValueCollection data)
        {
            // PersonId must name an existing person, whose fields FillValue then overwrites from
            // the collection.
            var personid = data["PersonId"];
            var context = _unitOfWork.Context;
            var person = context.Get<Person>(x => x.Id == personid);
            person.FillValue(data);
            var param = new
            {
                oldLoginId = data["oldLoginId"],
                LoginId = data["LoginId"],
                AccountId = data["AccountId"]
            };
            // The account's login name changes only when LoginId differs from oldLoginId, using
            // AccountId from the same collection.
            if (param.oldLoginId != param.LoginId)
            {
                context.For<IAccountDao>().ChangeLoginId(param.AccountId, param.LoginId);
            }
            context.Save(person);
            _msgCenter.SendMsg(this, new OgranizationInfoUpdateMsg() { OrganiseId = person.OrganiseId, UserId = person.Id});
            _msgCenter.SendMsg(this, new AllAccountInfoUpdateMsg());
            return personid;
        }

        void ISaveItemOrderService.OrderItem(string superId, string[] orderIds)
        {
            // An empty array returns at once; the First call below would otherwise throw on no
            // match.
            if (orderIds.Length == 0)
                return;
            using (IEfContext context = DbFactory.Instance.GetDbContext())
            {
                // The department comes from the first matching post, so all orderIds are taken as
                // posts of one department.
                string deptId = context.List<UserDepartment>(x => orderIds.Contains(x.Id)).Select(x => x.DepartmentId).First();
                // The department's OrderNo times 10000 is the base passed to OrderItem, e.g.
                // OrderNo 3 gives 30000. Single throws unless exactly one department has this id.
                var totalOrder = context.List<Department>(x => x.Id == deptId).Select(x => x.OrderNo).Single();
                orderIds.OrderItem<UserDepartment, string>(totalOrder * 10000);
                var user = context.List<UserDepartment>().FirstOrDefault(x => orderIds.Contains(x.Id));
                // A single message is sent, built from the first matching post.
                _msgCenter.SendMsg(this, new OgranizationInfoUpdateMsg() { OrganiseId = user.Person.OrganiseId, DepartmentId = user.Department.Id,UserId=user.Id});

            }
        }

        IList<UserViewModel> IManageUserService.GetUserLikeUserName(string name, string orgId)
        {
            using (IEfContext context = DbFactory.Instance.GetDbContext())
            {
                // Contains matches the name anywhere in UserName. No Status filter is applied, so
                // disabled posts are returned too.
                IQueryable<UserDepartment> queryResult = context.List<UserDepartment>(x => x.Person.UserName.Contains(name));
                if (!string.IsNullOrEmpty(orgId))
                {
                    queryResult = queryResult.Where(t => t.Person.OrganiseId == orgId);
                }
                return queryResult.ToList().Select(x => x.ConvertToUserViewModel()).ToList();
            }
        }

        void IManageUserService.DeletePerson(string personid, string organiseid)
        {
            var context = _unitOfWork.Context;
            // Only an enabled person of the given organisation is handled; anything else returns
            // without error or message.
            Person person = context.List<Person>().Status(ModelStateEnum.Enable).FirstOrDefault(x => x.Id == personid && x.OrganiseId == organiseid);
            if (person == null)
            {
                return;
            }
            // Only enabled posts are processed, and this same list supplies the messages sent at
            // the end.
            List<UserDepartment> userDeptList = person.UserDepartments.Status(ModelStateEnum.Enable).ToList();
            foreach (UserDepartment userDept in userDeptList)
            {      //删除人员角色关系
                // Role links are removed post by post, because roles are mapped to post ids rather
                // than to the person.
                context.For<IRoleDao>(_roleDao).DeleteHost(userDept.Id, "USER");
            }

            // A department's LeaderId holds the leader's person id. Only departments this person
            // leads get cleared.
            foreach (UserDepartment ud in userDeptList.Where(x => x.Department != null && x.Department.LeaderId == x.PersonId).ToList())
            {
                _mDeptService.SetLeader(ud.DepartmentId, null, "");
            }
            // The message data is copied out before the status changes, and it is sent only once
            // SaveChanges has returned.
            var MsgList = userDeptList.Select(x => new
            {
                Id = x.Id,
                DepartmentId = x.DepartmentId,
                OrganiseId = x.Person.OrganiseId,
                UserName=x.Person.UserName
            }).ToList();
            // Posts and the person are set to Disable through their DAOs; the account is handed to
            // the account DAO.
            context.For<IUserDepartmentDao>().SetUserDepartmentStatus(ModelStateEnum.Disable, x => x.PersonId == personid && x.Person.OrganiseId == organiseid);
            context.For<IUserDao>().SetPersonStatus(ModelStateEnum.Disable, (x => x.Id == personid));
            context.For<IAccountDao>().DeleteAccount(person.AccountId);



            context.SaveChanges();
            MsgList.ForEach(ud =>
            {
                _msgCenter.SendMsg(this, new OgranizationInfoUpdateMsg {
                    OrganiseId = ud.OrganiseId,
                    DepartmentId=ud.DepartmentId,
                    UserId=ud.Id,
                    LoginId=ud.UserName });
            });
        }

        PersonViewModel IManageUserService.GetPersonByIdcd(string orgid, string idcd)
        {
            using (IEfContext context = DbFactory.Instance.GetDbContext())
            {
              // No Status filter is applied, so a disabled person with this Idcd can be returned.
              return  context.List<Person>().FirstOrDefault(x => x.Idcd == idcd && x.OrganiseId == orgid).ConvertViewModel<Person, PersonViewModel>();
            }
        }

        void IManageUserService.ModifyPersonWitdDutys(UserViewModel person, IList<UserDepartmentView> dutys)
        {
            var context = _unitOfWork.Context;
            // The person must be enabled; ShouldNotDefault reports a missing one with the PersonId
            // in its message.
            var p = context.List<Person>().Status(ModelStateEnum.Enable).FirstOrDefault(x => x.Id == person.PersonId);
            p.ShouldNotDefault("更新人员信息，没有找到对应personid的人员信息。PersonId:{0}", person.PersonId);


            // The login name is passed to the account on every call, whether or not it changed.
            context.For<IAccountDao>().ChangeLoginId(person.AccountId, person.LoginId);

            p.UserName = person.UserName;
            p.Mobile = person.Mobile;
            p.Tel = person.Tel;
            p.DutyRank = person.DutyRank;
            List<OgranizationInfoUpdateMsg> updateMsgList = new List<OgranizationInfoUpdateMsg>();
            // Existing enabled posts, keyed by post Id. An incoming duty whose UserId matches a
            // key edits that post; any other UserId creates a new post.
            var oldDutyDic = context.List<UserDepartment>().Status(ModelStateEnum.Enable).Where(x => x.PersonId == person.PersonId).ToDictionary(x => x.Id);
            if (dutys.Any())
            {
                foreach (var duty in dutys)
                {
                    if (oldDutyDic.ContainsKey(duty.UserId))
                    {
                        UserDepartment userDuty = oldDutyDic[duty.UserId];
                        // A duty marked as leader makes the person leader of its department, and
                        // if the post moved, the old department's leader is cleared. Otherwise
                        // leadership is cleared only where this person led the old department.
                        if (duty.IsLeader == 1)
                        {
                            _mDeptService.SetLeader(duty.DepartmentId, duty.PersonId, "");
                            if (userDuty.DepartmentId != duty.DepartmentId)
                                _mDeptService.SetLeader(userDuty.DepartmentId, null, "");
                        }
                        else if (userDuty.Department.LeaderId == duty.PersonId)
                        {
                            _mDeptService.SetLeader(userDuty.DepartmentId, null, "");

                        }
                        userDuty.Duty = duty.Duty;
                        userDuty.DutyType = duty.DutyType;
                        userDuty.Title = duty.Title;
                        userDuty.DutyOrderNo = duty.DutyOrderNo;
                        userDuty.DefaultIdentity = duty.DefaultIdentity;

                        // DepartmentId is copied last, after the leader logic above has read the
                        // old value from userDuty.
                        userDuty.DepartmentId = duty.DepartmentId;

                        updateMsgList.Add(new OgranizationInfoUpdateMsg() { OrganiseId=userDuty.Person.OrganiseId,UserId=userDuty.Id,DepartmentId=userDuty.DepartmentId,PersonId=userDuty.PersonId});

                    }
                    else
                    {
                        // New posts receive Duty, DutyType, Title and DefaultIdentity; DutyOrderNo
                        // is not passed.
                        string userId = context.For<IUserDepartmentDao>().AddUserDepartment(duty.PersonId,
                            duty.DepartmentId, duty.Duty, new NameValueCollection{ 
                                    {"DutyType",duty.DutyType},
                                    {"Title",duty.Title},
                                    {"DefaultIdentity",duty.DefaultIdentity.ToString()}
                            });
                        if (duty.IsLeader == 1)
                        {
                            _mDeptService.SetLeader(duty.DepartmentId, duty.PersonId, "");
                        }
                        updateMsgList.Add(new OgranizationInfoUpdateMsg() { OrganiseId = duty.OrganiseId, UserId = userId, DepartmentId = duty.DepartmentId, PersonId = duty.PersonId });
                    }
                }
                // Posts that existed before but are missing from dutys are disabled. Example:
                // existing U1 and U2, with incoming U1 plus one new duty, gives U1 updated, a new
                // post added and U2 disabled.
                foreach (var oldDuty in oldDutyDic)
                {
                    if (dutys.All(x => x.UserId != oldDuty.Key))
                    {   //无对应部门了，那么删除之
                        context.For<IUserDepartmentDao>().SetUserDepartmentStatus(ModelStateEnum.Disable, x => x.Id == oldDuty.Key && x.PersonId == p.Id);
                        updateMsgList.Add(new OgranizationInfoUpdateMsg() { OrganiseId = oldDuty.Value.Person.OrganiseId, UserId = oldDuty.Value.Id, DepartmentId = oldDuty.Value.DepartmentId, PersonId = oldDuty.Value.PersonId });
                    }
                }
            }
            else
            {
                // An empty dutys list disables every enabled post of the person.
                foreach (var oldDuty in oldDutyDic)
                {//无对应部门了，那么删除之
                    context.For<IUserDepartmentDao>().SetUserDepartmentStatus(ModelStateEnum.Disable, x => x.Id == oldDuty.Key && x.PersonId == p.Id);
                    updateMsgList.Add(new OgranizationInfoUpdateMsg() { OrganiseId = oldDuty.Value.Person.OrganiseId, UserId = oldDuty.Value.Id, DepartmentId = oldDuty.Value.DepartmentId, PersonId = oldDuty.Value.PersonId });
                }
            }
            // Edits, new posts and status changes are saved together in one SaveChanges, and the
            // messages go out once it has stored them.
            context.SaveChanges();
            // One message goes out per touched post, then one account message.
            updateMsgList.ForEach(x => { _msgCenter.SendMsg(this, x); });
            _msgCenter.SendMsg(this, new AllAccountInfoUpdateMsg());
        }
        #endregion
    }
}
