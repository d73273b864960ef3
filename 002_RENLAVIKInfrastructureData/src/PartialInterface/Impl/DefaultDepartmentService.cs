/*
 * Reads departments and returns them as DepartmentDTO objects, sorted by OrderNo wherever a list
 * is returned. Lookups by id go through the injected department repository and keep only
 * departments whose owning Organise status converts to ModelStateEnum.Enable. Tree lookups instead
 * open a context from DbFactory and walk the Department table with GetDescendants, linking Id to
 * SuperId. Every path converts entities with ConvertToDepartmentDTO and then passes the DTOs
 * through GetEnable on their Status. The organisation repository is used only to check, before a
 * tree walk, that the organisation exists and is enabled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TAP.Persistence;
using TAP.Infrastructure.Data;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Domain.Exception;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.Extension;

namespace RENLAVIK.InfrastructureData.PartialInterface.Impl
{
    /// <summary>
    /// Department查寻服务类
    /// </summary>
    public class DefaultDepartmentService : IDepartmentService
    {
        /// <summary>
        /// Serves the by-id queries only; the tree queries read through a DbFactory context
        /// instead.
        /// </summary>
        private readonly IRepository<Department, string> _departmentRepo;
        /// <summary>
        /// Read only by OrgniseExists.
        /// </summary>
        private readonly IRepository<Organise, string> _orgRepository;

        /// <summary>
        /// 构造函数，创建对象，生成仓储
        /// </summary>
        public DefaultDepartmentService(IRepository<Department, string> departmentRepo, IRepository<Organise, string> orgRepository)
        {
            _departmentRepo = departmentRepo;
            _orgRepository = orgRepository;
        }

        DepartmentDTO IDepartmentService.GetDepartment(string id)
        {
            // AsEnumerable ends the repository query after the id match, so the Organise status
            // check, DTO conversion and GetEnable run in memory; FirstOrDefault yields null when
            // no department is left.
            var dept = _departmentRepo.Find(x => x.Id == id).AsEnumerable()
                .Where(x => x.Organise.Status.ConvertToStatusEnum() == ModelStateEnum.Enable)
                .Select(x => x.ConvertToDepartmentDTO()).GetEnable(x => x.Status).FirstOrDefault();
            return dept;
        }

        IList<DepartmentDTO> IDepartmentService.GetDepartments(params string[] ids)
        {
            // An empty ids array matches no department and gives an empty list.
            var result = _departmentRepo.Find(x => ids.Contains(x.Id)).AsEnumerable()
                .Where(x => x.Organise.Status.ConvertToStatusEnum() == ModelStateEnum.Enable)
                .Select(x => x.ConvertToDepartmentDTO())
                .GetEnable(x => x.Status).OrderBy(x=>x.OrderNo).ToList();
            return result;
        }
        IList<DepartmentDTO> IDepartmentService.GetOrganizationDepartments(string orgId, DepartmentKind deptKind, int level)
        {
            // A missing or disabled organisation gives an empty list without touching the
            // Department table.
            if (!OrgniseExists(orgId))
            {
                return new List<DepartmentDTO>();
            }
            //将枚举类型的部门查询部门类型转为字符串列表。
            var deptKinds = new List<string>();
            // Each flag set in deptKind adds its DeptKind text, so Bussness | Leading gives two
            // strings and the query below accepts either kind.
            if ((deptKind & DepartmentKind.Bussness) == DepartmentKind.Bussness)
            {
                deptKinds.Add("业务部门");
            }
            if ((deptKind & DepartmentKind.Leading) == DepartmentKind.Leading)
            {
                deptKinds.Add("领导部门");
            }
            if ((deptKind & DepartmentKind.Subordinate) == DepartmentKind.Subordinate)
            {
                deptKinds.Add("直属单位");
            }


            using (var context = DbFactory.Instance.GetDbContext())
            {
                // The predicate picks the organisation's departments of a wanted kind as starting
                // points, Id and SuperId link parent to child, and level is handed on to
                // GetDescendants unchanged.
                var result = context.List<Department>().GetDescendants(x => x.OrganiseId == orgId && deptKinds.Contains(x.DeptKind), x => x.Id, x=>x.SuperId, true, level).ToList()
                    .Select(x => x.ConvertToDepartmentDTO()).GetEnable(x=>x.Status).OrderBy(x=>x.OrderNo).ToList();
                return result;
            }
        }
        private bool  OrgniseExists(string orgid)
        {
            var entity = _orgRepository.Get(orgid);

            // A null entity counts as absent; an existing one counts only when its status converts
            // to Enable.
            return entity == null ? false : entity.Status.ConvertToStatusEnum() == ModelStateEnum.Enable;
            
        }
        /// <summary>
        /// 指定的id节点，获取其下所有的孩子节点。
        /// </summary>
        public IList<DepartmentDTO> GetChlidrenDepartments(string deptId, int level = int.MaxValue)
        {
            using (var context=DbFactory.Instance.GetDbContext())
            {
                // The whole result is loaded with ToList before conversion, so DTO building and
                // GetEnable run in memory while the context is still open.
                var result = context.List<Department>().GetDescendants(deptId, level: level).AsQueryable()
                    .ToList().Select(x => x.ConvertToDepartmentDTO())
                    .GetEnable(x=>x.Status).OrderBy(x=>x.OrderNo).ToList();
                return result;
            }
        }
    }


}
