/*
 * Manages departments: it adds, edits, soft-deletes, lists and reorders them, converts an
 * organisation into a department and a department into an organisation, suggests codes, and sets
 * leaders along with their resource permissions. Most methods open their own short-lived context
 * from DbFactory. SetLeader instead works on the injected unit-of-work context. Every method that
 * changes data then sends an OgranizationInfoUpdateMsg through the message center. A department's
 * OrderNo is kept as one more than the highest enabled OrderNo within its organisation.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using TAP.Assertion;
using TAP.Infrastructure.Dependency;
using RENLAVIK.InfrastructureData.DbContext;
using RENLAVIK.InfrastructureData.Domain.Dao.Interface;
using RENLAVIK.InfrastructureData.Domain.Exception;
using RENLAVIK.InfrastructureData.Domain.Service.MsgCenter.Interface;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.Extension;
using TAP.Persistence;
using TAP.Utility;
using TAP.Utility.Exceptions;
using TAP.Utility.Plus4MEF;
using RENLAVIK.WorkflowDefinition.StepPosition;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Impl
{
    /// <summary>
    /// 部门Service
    /// </summary>
    internal class NativeDepartmentSerice : IManageDepartmentSerice, ISaveItemOrderService, ISoltetroComponent
    {

        #region 注入

        /// <summary>
        /// These collaborators are resolved from the dependency container once, when the service is
        /// constructed, and every call on the instance shares them.
        /// </summary>
        private readonly IMsgCenter _msgCenter = DependencyContainerFactory.Resolve<IMsgCenter>();

        private readonly IDepartmentDao _departmentDao = DependencyContainerFactory.Resolve<IDepartmentDao>();

        private readonly IResourceRightService _resource = DependencyContainerFactory.Resolve<IResourceRightService>();

        private readonly IUnitOfWorkContext _unitOfWork = DependencyContainerFactory.Resolve<IUnitOfWorkContext>();

        private readonly IStepToPositionService _stepToPositionService = DependencyContainerFactory.Resolve<IStepToPositionService>();
        #endregion

        #region IManageDepartmentSerice
        /// <summary>
        /// 添加部门
        /// </summary>
        /// <param name="data"></param> 
        string IManageDepartmentSerice.AddDepartment(NameValueCollection data)
        {
            // The Id comes from the S_DEPARTMENT sequence in a separate context and is written
            // into the caller's collection before Convert, so the converted Department already
            // carries it.
            using (var seqContext = DbFactory.Instance.GetDbContext()) data["Id"] = seqContext.GetSeqNextVal("S_DEPARTMENT");
            Department dept = data.Convert<Department>();
            dept.Status = ModelStateEnum.Enable.ToFormatString("D");
            dept.StatusTime = DateTime.Now;
            // The form's DepartmentName, DepartmentCode and DeptKind keys are copied onto the
            // entity by hand rather than left to Convert.
            dept.Name = data["DepartmentName"];
            dept.Code = data["DepartmentCode"];
            dept.DeptKind = data["DeptKind"];

            using (var context = DbFactory.Instance.GetDbContext())
            {
                //计算OrderNo = 部门最大值 + 1
                var maxOrderNo =
                    context.List<Department>()
                        .Status(ModelStateEnum.Enable)
                        .Where(x => x.OrganiseId == dept.OrganiseId)
                        .Max(x => (int?)x.OrderNo);
                // Example: if the enabled departments of the organisation have OrderNo 0 to 4, Max
                // returns 4 and the new OrderNo is 5; with no departments Max yields null, null +
                // 1 stays null, and ?? gives 0.
                dept.OrderNo = (maxOrderNo + 1) ?? 0;

                context.Add(dept);

                // The notification names both the organisation and the new department, and its Id
                // is what the method returns.
                _msgCenter.SendMsg(this, new OgranizationInfoUpdateMsg { OrganiseId = dept.OrganiseId, DepartmentId = dept.Id });

                //返回部门Id.
                return dept.Id;
            }
        }
        /// <summary>
        /// 修改部门
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        string IManageDepartmentSerice.ModifyDepartment(NameValueCollection data)
        {
            string deptId = data["Id"];
            // The form keys are mirrored under the entity property names so FillValue can map
            // them; the caller's collection is changed in place.
            data["Name"] = data["DepartmentName"];
            data["Code"] = data["DepartmentCode"];
            using (var context = DbFactory.Instance.GetDbContext())
            {
                var dept = context.Get<Department>(x => x.Id == deptId);
                if (dept == null)
                {
                    // An unknown Id gives an empty string instead of an exception, unlike
                    // DeleteDepartment.
                    return string.Empty;
                }

                dept.FillValue(data);

                context.Save(dept);

                _msgCenter.SendMsg(this, new OgranizationInfoUpdateMsg { OrganiseId = dept.OrganiseId, DepartmentId = dept.Id });

                return dept.Id;
            }

        }

        void IManageDepartmentSerice.DeleteDepartment(string id)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                var dept = context.Get<Department>(x => x.Id == id);
                if (dept == null)
                {
                    throw ExceptionManager.Instance.CreateException(new EntityNotFoundException<Department>(id, null), "删除部门时，没有找到对应Id的部门信息");
                }

                // The delete is soft: the department's user memberships are disabled in the same
                // context before the department itself, and the single SaveChanges below commits
                // both.
                context.For<IUserDepartmentDao>().SetUserDepartmentStatus(ModelStateEnum.Disable, x => x.DepartmentId == id);

                // Format "D" stores the enum's numeric value as a string, matching how Status is
                // filtered elsewhere.
                dept.Status = ModelStateEnum.Disable.ToFormatString("D");
                dept.StatusTime = DateTime.Now;

                context.SaveChanges();

                _msgCenter.SendMsg(this, new OgranizationInfoUpdateMsg { OrganiseId = dept.OrganiseId, DepartmentId = dept.Id });


            }

        }



        IList<DepartmentViewModel> IManageDepartmentSerice.GetDepartmentsByOrganiseId(string orgId)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                // Only enabled departments of the organisation are returned, sorted by OrderNo;
                // the first ToList loads the entities so the view-model conversion runs on objects
                // in memory.
                return context
                        .List<Department>()
                        .Status(ModelStateEnum.Enable)
                        .Where(x => x.OrganiseId == orgId)
                        .OrderBy(x => x.OrderNo)
                        .ToList()
                        .Select(x => x.ConvertViewModel<Department, DepartmentViewModel>())
                        .ToList();
            }
        }

        #endregion

        #region ISaveItemOrderService

        void ISaveItemOrderService.OrderItem(string superId, string[] orderIds)
        {
            // The new order is written by the static helper in its own unit; the context below
            // only looks up a department to address the notification.
            StaticSaveItemOrder.OrderItem<Department, string>(orderIds, 1);


            using (var context = DbFactory.Instance.GetDbContext())
            {
                // The first loaded department among the reordered ids supplies the OrganiseId and
                // Id for the message.
                var dept = context.List<Department>(x => orderIds.Contains(x.Id)).FirstOrDefault();

                _msgCenter.SendMsg(this, new OgranizationInfoUpdateMsg { OrganiseId = dept.OrganiseId, DepartmentId = dept.Id });
            }
        }

        #endregion

        #region method
        void IManageDepartmentSerice.ChangeOrganiseIntoDepartment(NameValueCollection deptNameValue, string orgid, string superOrgId)
        {
            //检查转换
            using (var context = DbFactory.Instance.GetDbContext())
            {
                // An organisation that still has enabled sub-organisations is rejected first,
                // before any other lookup.
                if (context.List<Organise>().Status(ModelStateEnum.Enable).Any(x => x.SuperId == orgid))
                {
                    throw new ArgumentOutOfRangeException("不支持转换带有下级机构的机构为部门！");
                }

                var organise = context.List<Organise>()
                    .Status(ModelStateEnum.Enable)
                    .FirstOrDefault(x => x.Id == orgid);

                // Checks run in order: the organisation exists and is enabled, it has the ShiYe
                // nature, the target superior exists and is enabled, and that superior has the
                // XingZheng nature.
                organise.ShouldNotDefault("不存在对应id的机构：{0}", orgid);

                organise.ShouldBe(x => x.IsNature(OrganiseNature.ShiYe), "只允许转换机构性质为“事业”的机构");

                var superOrgnise = context.List<Organise>()
                    .Status(ModelStateEnum.Enable)
                    .FirstOrDefault(x => x.Id == superOrgId);
                superOrgnise.ShouldNotDefault("不存在对应id的机构：{0}", superOrgId);
                superOrgnise.ShouldBe(x => x.IsNature(OrganiseNature.XingZheng), "只允许转换为行政机构下的部门");

                // The organisation's existing department, looked up without a status filter, is
                // reused and moved under the superior; no new department is created.
                var dept = context.List<Department>()
                    .FirstOrDefault(x => x.OrganiseId == orgid);

                dept.ShouldNotDefault("对应Id的机构不存在虚拟部门！数据问题，请先从数据库中删除此机构。OrgId：{0}", orgid);
                dept.FillValue(deptNameValue);
                dept.OrganiseId = superOrgId;

                // OrderNo is computed over dept.OrganiseId, now the superior organisation, using the
                // same max + 1 rule as AddDepartment.
                var maxOrderNo = context.List<Department>().Status(ModelStateEnum.Enable).Where(x => x.OrganiseId == dept.OrganiseId).Max(x => (int?)x.OrderNo);
                dept.OrderNo = (maxOrderNo + 1) ?? 0;

                // Everyone attached directly to the converted organisation is moved to the
                // superior; ToList loads them before they are changed.
                foreach (var person in context.List<Person>().Where(x => x.OrganiseId == orgid).ToList())
                {
                    person.OrganiseId = superOrgId;
                }

                //酌情处理
                context.List<Organise>().Remove(organise);
                // One SaveChanges commits the department move, the reassigned persons and the
                // removed organisation together.
                context.SaveChanges();

                // Only the superior organisation is named, because the converted organisation no
                // longer exists.
                _msgCenter.SendMsg(this, new OgranizationInfoUpdateMsg
                {
                    OrganiseId = superOrgId
                });
            }
        }

        void IManageDepartmentSerice.ChangeDepartmentIntoOrganise(NameValueCollection orgnNameValueCollection, string deptid, string superOrgId)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                // Preconditions: the department is enabled and of kind Bussness, and the target
                // superior is enabled with the XingZheng nature.
                var dept = context.List<Department>()
                    .Status(ModelStateEnum.Enable)
                    .FirstOrDefault(x => x.Id == deptid);
                dept.ShouldNotDefault("不存在对应id的部门：{0}", deptid);

                dept.ShouldBe(x => x.IsKind(DepartmentKind.Bussness), "只允许转换类别为“业务部门”的部门！");

                var org = context.List<Organise>()
                    .Status(ModelStateEnum.Enable)
                    .FirstOrDefault(x => x.Id == superOrgId);
                org.ShouldNotDefault("不存在对应id的机构：{0}", superOrgId);

                org.ShouldBe(x => x.IsNature(OrganiseNature.XingZheng), "只允许转换为行政单位的下级机构！");


                var info = new
                {
                    code = orgnNameValueCollection["OrganiseCode"],
                    name = orgnNameValueCollection["OrganiseName"],
                    abbr = orgnNameValueCollection["Abbr"],
                };

                // Code, name and abbreviation must all be non-empty; any one missing stops the
                // conversion.
                info.ShouldNotBe(x => string.IsNullOrEmpty(x.name) || string.IsNullOrEmpty(x.code) || string.IsNullOrEmpty(x.abbr), "穿入的机构信息code,name,abbr存在控空值！");

                // The new organisation takes its region code from the superior, and setting
                // SuperId in the passed collection places it under that superior.
                var regionCode = org.RegionCode;
                orgnNameValueCollection["SuperId"] = superOrgId;

                // The organisation is added through the same context, so its id is available here
                // and is saved together with the department change.
                var addedId = context.For<IOrganiseDao>().AddOrganise(info.code, info.name, info.abbr, Organise.ShiYe, regionCode, orgnNameValueCollection);

                //设置部门对应机构Id
                dept.OrganiseId = addedId;
                // The department is kept and re-attached to the new organisation with a fixed kind
                // rather than being removed.
                dept.DeptKind = "直属单位";

                // Persons are chosen by department membership, not by their current OrganiseId;
                // any membership in this department moves the person.
                foreach (var person in context.List<Person>().Where(x => x.UserDepartments.Any(a => a.DepartmentId == deptid)).ToList())
                {
                    person.OrganiseId = addedId;
                }

                context.SaveChanges();

                _msgCenter.SendMsg(this, new OgranizationInfoUpdateMsg
                {
                    OrganiseId = superOrgId
                });
            }
        }
        #endregion

        string IManageDepartmentSerice.GetSuggestCode(string code, string orgId)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                // Example: with code "" or a code already used by an enabled department of the
                // same organisation, CreateCode generates one; an unused code is returned
                // unchanged.
                return string.IsNullOrEmpty(code) || context.List<Department>().Status(ModelStateEnum.Enable).Any(x => x.OrganiseId == orgId && x.Code == code)
                    ? context.For<IDepartmentDao>(_departmentDao).CreateCode(orgId)
                    : code;
            }
        }

        void IManageDepartmentSerice.SetLeader(string deptid, string personid, string uid)
        {
            // Unlike the other methods, this one reads and writes through the shared unit-of-work
            // context and commits with the single SaveChanges at the end.
            var dept = _unitOfWork.Context.List<Department>().FirstOrDefault(x => x.Id == deptid).ShouldNotDefault("不存在部门{0}", deptid);
            var positionIds = _stepToPositionService.GetDepartmentStepPositionIds();
            //如果部门已经有人员时， 处理其资源权限数据。
            if (!string.IsNullOrEmpty(dept.LeaderId))
            {
                // The previous leader is looked up only if enabled; DeleteCreateUser then runs for
                // the Id of each of his department memberships, whatever department it belongs to.
                var person = _unitOfWork.Context.List<Person>().Status(ModelStateEnum.Enable).FirstOrDefault(x => x.Id == dept.LeaderId);

                if (person != null)
                {
                    foreach (var user in person.UserDepartments)
                    {
                        _resource.DeleteCreateUser(user.Id, positionIds);
                    }
                }
            }

            //如果不是置空部门，则为新部门添加资源权限
            if (!string.IsNullOrEmpty(personid))
            {
                // When personid is empty, only the removal above runs before the leader is
                // updated.
                var person = _unitOfWork.Context.List<Person>()
                    .Status(ModelStateEnum.Enable)
                    .FirstOrDefault(x => x.Id == personid);

                string userId;
                // If the person is not found among enabled persons or has no membership
                // collection, the caller-supplied uid receives the permissions instead.
                if (person != null && person.UserDepartments != null)
                {
                    // The person's membership of this department receives the permissions, else his
                    // first one; a person with no membership fails here.
                    userId = (person.UserDepartments.FirstOrDefault(x => x.DepartmentId == deptid) ?? person.UserDepartments.FirstOrDefault()).ShouldNotDefault("UserId 无效").Id;
                }
                else
                {
                    userId = uid;
                }

                // The same position ids are fetched again here; they match the ones used for the
                // removal.
                var positions = _stepToPositionService.GetDepartmentStepPositionIds();
                _resource.AddCreateUser(userId, positions);
            }

            // The leader is written only after the permission changes; the message afterwards
            // names the department's organisation and the department.
            _unitOfWork.Context.For<IDepartmentDao>().SetLeader(deptid, personid);
            _unitOfWork.Context.SaveChanges();
            _msgCenter.SendMsg(this, new OgranizationInfoUpdateMsg { OrganiseId = dept.OrganiseId, DepartmentId = dept.Id });
        }
    }
}
