/*
 * Serves department lookups from one cached list of enabled departments. GetAllDepartments asks
 * the L2 cache provider for the AllDepartment entry and supplies a factory that queries the
 * repository, converts each entity to a DepartmentDTO and sorts by OrderNo. Every lookup then
 * filters or walks that in-memory list, so results follow the cached content rather than the live
 * repository.
 */
using TAP.Infrastructure.Data;
using RENLAVIK.InfrastructureData.Cache;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.Extension;
using System;
using System.Collections.Generic;
using System.Linq;

namespace RENLAVIK.InfrastructureData.PartialInterface.Impl.Cache
{
    /// <summary>
    /// 使用cache 部门服务
    /// </summary>
    internal class CacheDepartmentService : IDepartmentService
    {
        /// <summary>
        /// Read only inside the cache factory, so it is queried only when the provider runs that
        /// factory.
        /// </summary>
        private readonly IRepository<Department, String> deptRepository;
        private readonly IL2WithDependencyCacheProvider _cacheProvider;

        /// <summary>
        /// 构造cache部门服务
        /// </summary>
        /// <param name="deptRepository">部门仓储</param>
        /// <param name="cacheProvider">cache提供器</param>
        public CacheDepartmentService(IRepository<Department, String> deptRepository, IL2WithDependencyCacheProvider cacheProvider)
        {
            this.deptRepository = deptRepository;
            _cacheProvider = cacheProvider;
        }

        #region IDepartmentService 成员

        /// <summary>
        /// 获取指定部门。(使用缓存机制)
        /// </summary>
        /// <param name="id">部门编码。</param>
        /// <returns>部门。</returns>
        DepartmentDTO IDepartmentService.GetDepartment(String id)
        {
            // Returns null when no cached department has this Id.
            return GetAllDepartments().FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// 根据编码，获取职能部门信息，默认根据<see cref="DepartmentDTO.OrderNo"/>排序。(使用缓存机制)
        /// </summary>
        /// <param name="ids">职能部门编码。</param>
        /// <returns>职能部门。</returns>
        IList<DepartmentDTO> IDepartmentService.GetDepartments(params String[] ids)
        {
            // Passing a null array throws from Contains; an empty array yields an empty list. The
            // cached list is already ordered, but the result is sorted again by OrderNo.
            return GetAllDepartments().Where(x => ids.Contains(x.Id)).OrderBy(x => x.OrderNo).ToList();
        }

        /// <summary>
        /// 获取组织的部门(使用缓存机制)。
        /// </summary>
        /// <param name="orgId">组织编码。</param>
        /// <param name="deptKind">部门种类。</param>
        /// <param name="level">扩展层级数。</param>
        /// <returns>部门集合</returns>
        IList<DepartmentDTO> IDepartmentService.GetOrganizationDepartments(String orgId, DepartmentKind deptKind, Int32 level)
        {
            // Start nodes are the top-level departments of the organisation (empty SuperId) whose
            // kind shares at least one flag bit with deptKind. For example, deptKind 0b011 and a
            // department kind of 0b010 give 0b010, which matches; 0b100 gives zero and is skipped.
            // The tree is then walked by Id and SuperDept up to level, and the result is sorted by
            // OrderNo.
            return GetAllDepartments().GetDescendants(x => x.OrganiseId == orgId && ((deptKind & x.DepartmentKind) != 0) && string.IsNullOrEmpty(x.SuperId),
              x => x.Id, x => x.SuperDept, true, level).OrderBy(x => x.OrderNo).ToList();
        }

        #endregion

        /// <summary>
        /// Single entry point to the cached department list, shared by every lookup here.
        /// </summary>
        private IEnumerable<DepartmentDTO> GetAllDepartments()
        {
            var result = _cacheProvider.GetValueOrDefaultCacheL2(CacheKey.AllDepartment, () =>
            {
                // The first ToList runs the repository query, so the DTO conversion and ordering
                // happen in memory. Only entities with Enable status are kept.
                return deptRepository.Status(ModelStateEnum.Enable).ToList().Select(x => x.ConvertToDepartmentDTO()).OrderBy(x => x.OrderNo).ToList();
            });
            return result;
        }

        /// <summary>
        /// 获取某个部门下的所有子部门，使用缓存
        /// </summary>
        /// <param name="deptId">部门id</param>
        /// <param name="level">层级</param>
        /// <returns></returns>
        public IList<DepartmentDTO> GetChlidrenDepartments(string deptId, int level = Int32.MaxValue)
        {
            // Starts from the department with this Id and passes false where the organisation
            // lookup passes true. The default level of Int32.MaxValue leaves the walk depth
            // effectively unbounded.
            return GetAllDepartments().GetDescendants(x => x.Id == deptId,
              x => x.Id, x => x.SuperDept, false, level).ToList();
        }
    }
}
