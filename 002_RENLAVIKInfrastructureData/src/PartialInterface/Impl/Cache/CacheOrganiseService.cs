/*
 * Answers organisation queries in two ways. Tree walks, look-ups by id, region and root come from
 * one cached list of enabled organisations held under CacheKey.AllOrganise. Grade comparison and
 * relationship checks are forwarded unchanged to the wrapped inner service. GetAllOgranise is the
 * only path to the cached list: the provider receives a factory that reads the repository,
 * converts each entity to an OrganiseDTO and orders by OrderNo. Because the cached list is
 * ordered, the filters below, which keep source order, return organisations in OrderNo order
 * unless the tree helpers reorder them.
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
    /// 缓存组织服务。
    /// </summary>
    internal class CacheOrganiseService : IOrganiseService
    {
        /// <summary>
        /// Receives the calls this class does not answer from the cache, namely
        /// CompareOrganiseGradeEnum and CheckRelationShip.
        /// </summary>
        private readonly IOrganiseService innerService;
        private readonly IL2WithDependencyCacheProvider _cacheProvider;
        /// <summary>
        /// Used only inside the cache factory in GetAllOgranise.
        /// </summary>
        private readonly IRepository<Organise, string> organiseRepository;

        /// <summary>
        /// 构造组织缓存服务。
        /// </summary>
        /// <param name="innerService">底层服务。</param>
        /// <param name="cacheProvider">缓存提供器。</param>
        /// <param name="organiseRepository">组织仓储</param>
        public CacheOrganiseService(IOrganiseService innerService, IL2WithDependencyCacheProvider cacheProvider, IRepository<Organise, String> organiseRepository)
        {
            this.innerService = innerService;
            this.organiseRepository = organiseRepository;
            _cacheProvider = cacheProvider;
        }

        #region IOrganiseService 成员

        /// <summary>
        /// 比较组织结构等级  返回字符串中 -1，0，1   。
        /// </summary>
        /// <param name="gradeA">A 等级</param>
        /// <param name="gradeB">B 等级</param>
        /// <returns>比较结果值</returns>
        int IOrganiseService.CompareOrganiseGradeEnum(string gradeA, string gradeB)
        {
            // Not cached; the result comes entirely from the inner service.
            return innerService.CompareOrganiseGradeEnum(gradeA, gradeB);
        }

        /// <summary>
        /// 获取指定组织的上级组织集合。
        /// </summary>
        /// <param name="id">组织标识。</param>
        /// <param name="includeSelf">组织标识是否包含自己，false表示查询父级组织，true表示查询当前和父级组织。</param>
        /// <param name="level">扩展层级数。</param>
        /// <param name="grades">指定组织节点等级集合</param>
        /// <returns>组织集合。</returns>
        IList<OrganiseDTO> IOrganiseService.GetAncestorOrganizations(String id, bool includeSelf, Int32 level, String[] grades)
        {
            // Walks upward from the node with this Id using SuperId links, passing includeSelf and
            // level straight through.
            IList<OrganiseDTO> temp = this.GetAllOgranise().GetAncestors(x => x.Id == id, x => x.Id, x => x.SuperId, includeSelf, level);

            // A null or empty grades array means no grade filter. Otherwise only nodes whose Grade
            // is in the array are kept, so includeSelf can still drop the starting node if its
            // grade is not listed.
            if (grades != null && grades.Length > 0)
            {
                temp = temp.Where(x => grades.Contains(x.Grade)).ToList();
            }

            return temp;
        }

        /// <summary>
        /// 获取指定组织的下级组织集合。
        /// </summary>
        /// <param name="id">组织标识。</param>
        /// <param name="includeSelf">组织标识是否包含自己，false表示查询子级组织，true表示查询当前和子级组织。</param>
        /// <param name="level">扩展层级数。</param>
        /// <param name="grades">指定组织节点等级集合</param>
        /// <returns>组织集合。</returns>
        IList<OrganiseDTO> IOrganiseService.GetChildernOrganizations(String id, bool includeSelf, Int32 level, String[] grades)
        {
            // Same as the ancestor query, but walks downward through nodes whose SuperId points at
            // a visited Id.
            IList<OrganiseDTO> temp = this.GetAllOgranise().GetDescendants(x => x.Id == id, x => x.Id, x => x.SuperId, includeSelf, level);

            if (grades != null && grades.Length > 0)
            {
                temp = temp.Where(x => grades.Contains(x.Grade)).ToList();
            }

            return temp;
        }

        /// <summary>
        /// 获取与指定组织有层级关系的的集合。
        /// </summary>
        /// <param name="orgId">组织标识。</param>
        /// <returns>组织集合。</returns>
        IList<OrganiseDTO> IOrganiseService.GetRelatedOrganizations(String orgId)
        {
            // Both walks use false and Int32.MaxValue, taking the full depth in each direction.
            var descendants = this.GetAllOgranise().GetDescendants(x => x.Id == orgId, x => x.Id, x => x.SuperId, false, Int32.MaxValue);

            var ancestors = this.GetAllOgranise().GetAncestors(x => x.Id == orgId, x => x.Id, x => x.SuperId, false, Int32.MaxValue);

            // Concat keeps both lists as they are, with descendants first, and removes no
            // duplicates.
            return descendants.Concat(ancestors).ToList();
        }

        /// <summary>
        /// 获取指定的组织信息(使用缓存机制)。
        /// </summary>
        /// <param name="id">组织标识。</param>
        /// <returns>组织模型。</returns>
        OrganiseDTO IOrganiseService.GetOrganization(String id)
        {
            // Returns null when no cached organisation has this Id.
            return this.GetAllOgranise().FirstOrDefault(x => x.Id == id);
        }

        /// <summary>
        /// 获取指定集合的组织信息(使用缓存机制)。
        /// </summary>
        /// <param name="ids">组织机构标识集合。</param>
        /// <returns>组织信息集合。</returns>
        IList<OrganiseDTO> IOrganiseService.GetOrganizations(params String[] ids)
        {
            // Unlike the department version, this does not re-sort; order comes from the cached
            // list. A null ids array throws from Contains.
            return this.GetAllOgranise().Where(x => ids.Contains(x.Id)).ToList();
        }

        /// <summary>
        /// 检查两个组织数节点的关系信息(注意该方法不会检查组织节点的正确性)。
        /// </summary>
        /// <param name="keya">组织机构A标识。</param>
        /// <param name="keyb">组织机构B标识。</param>
        /// <param name="checkMode">检查模式</param>
        /// <returns>检查结果，如果存在关系则会返回对应的组织机构ID。</returns>
        /// <remarks>组织与自己总是存在关系。</remarks>
        TreeNodeRelationDTO<OrganiseDTO> IOrganiseService.CheckRelationShip(String keya, String keyb, TreeNodeRelationCheckMode checkMode)
        {
            // Not cached; delegated to the inner service.
            return innerService.CheckRelationShip(keya, keyb, checkMode);
        }

        #endregion IOrganiseService 成员

        /// <summary>
        /// 获取全部的组织数据,使用缓存
        /// </summary>
        /// <returns></returns>
        private IList<OrganiseDTO> GetAllOgranise()
        {
            // The factory runs only when the provider decides to build the entry; otherwise the
            // stored list is returned.
            var result = _cacheProvider.GetValueOrDefaultCacheL2(CacheKey.AllOrganise, () =>
            {
                // The first ToList executes the Enable-status repository query before the
                // in-memory conversion and sorting.
                return organiseRepository.Status(ModelStateEnum.Enable).ToList().Select(x => x.ConvertToOrganiseDTO()).OrderBy(x => x.OrderNo).ToList();
            });
            return result;
        }

        /// <summary>
        /// 获取指定区域编码下的所有指定组织机构类别的组织机构
        /// </summary>
        /// <param name="districtCode">区域编码</param>
        /// <param name="nature">组织机构类别</param>
        /// <returns></returns>
        IList<OrganiseDTO> IOrganiseService.GetOrganisationsByDistrictCode(String districtCode, OrganizationNature nature)
        {
            // Requires an exact RegionCode match and at least one shared OrganiseNature flag bit.
            // For example, nature 0b101 against 0b100 gives 0b100 and matches, while against 0b010
            // it gives zero.
            return this.GetAllOgranise().Where(x => x.RegionCode == districtCode).Where(x => (x.OrganiseNature & nature) != 0).ToList();
        }

        /// <summary>
        /// 获得根节点的组织机构
        /// </summary>
        /// <returns>根节点的组织机构集合</returns>
        IList<OrganiseDTO> IOrganiseService.GetRootOrganisations()
        {
            // Roots are marked by the literal SuperId "0", not by a null or empty value.
            return this.GetAllOgranise().Where(x => x.SuperId == "0").ToList();
        }

        /// <summary>
        /// 获取所有的组织机构
        /// </summary>
        /// <returns></returns>
        public IList<OrganiseDTO> GetAllOrganizations()
        {
            // ToList returns a new list, so adding or removing items does not change the list
            // GetAllOgranise returns; the DTO objects themselves are shared.
            return this.GetAllOgranise().ToList();
        }
    }
}
