/*
 * Answers district lookups from one cached list of enabled districts instead of querying per call.
 * GetAllDistricts builds that list through the L2 cache provider, moving districts with Grade "县级"
 * and Property "直管县" directly under their province. Every public lookup filters or walks that
 * list. The WithCode methods first map a code to an id through the same list, then call the
 * id-based method through the interface. Grade filters run after the tree walk, and a null or
 * empty grades array means no filter.
 */
using System;
using System.Collections.Generic;
using RENLAVIK.InfrastructureData.DTO;
using System.Linq;
using RENLAVIK.InfrastructureData.Cache;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.Extension;
using TAP.Infrastructure.Data;
using TAP.Infrastructure.Collections.Generic;
using RENLAVIK.InfrastructureData.Entity;
using System.Data.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;

namespace RENLAVIK.InfrastructureData.PartialInterface.Impl.Cache
{
    /// <summary>
    /// 商务接口缓存服务
    /// </summary>
    internal class CacheDistrictServiceWithPreLoad : IDistrictService
    {
        /// <summary>
        /// L2缓存提供者
        /// </summary>
        private readonly IL2WithDependencyCacheProvider _cacheProvider;
        /// <summary>
        /// Used only inside the cache-building delegate in GetAllDistricts.
        /// </summary>
        private readonly IRepository<District, string> districtRepository;
        public CacheDistrictServiceWithPreLoad(IL2WithDependencyCacheProvider cacheProvider, IRepository<District, string> districtRepository)
        {
            _cacheProvider = cacheProvider;
            this.districtRepository = districtRepository;
        }

        IList<DistrictDTO> IDistrictService.GetAncestorDistricts(string id, bool includeSelf, int level, string[] grades)
        {
            // The walk starts at the district whose Id matches and follows SuperId links. Grades
            // are filtered only afterwards, so the level limit applies to the walk before any
            // district is dropped by grade.
            var result = GetAllDistricts().GetAncestors(x => x.Id == id, x => x.Id, x => x.SuperId, includeSelf, level);
            if (grades != null && grades.Any())
            {
                result = result.Where(x => grades.Contains(x.Grade)).ToList();
            }
            return result;
        }

        IList<DistrictDTO> IDistrictService.GetAncestorDistrictsWithCode(string code, bool includeSelf, int level, string[] grades)
        {
            // GetDistrictId returns null when no district has this code, and that null id is
            // passed on unchanged.
            string id = GetDistrictId(code);
            return ((IDistrictService)this).GetAncestorDistricts(id, includeSelf, level, grades);
        }

        IList<DistrictDTO> IDistrictService.GetChildernDistricts(string id, bool includeSelf, int level, string[] grades)
        {
            // Same shape as the ancestor lookup, but it walks from the matching district down
            // through the districts whose SuperId points to it.
            var result = GetAllDistricts().GetDescendants(x => x.Id == id, x => x.Id, x => x.SuperId, includeSelf, level);
            if (grades != null && grades.Any())
            {
                result = result.Where(x => grades.Contains(x.Grade)).ToList();
            }
            return result;
        }

        IList<DistrictDTO> IDistrictService.GetChildernDistrictsWithCode(string code, bool includeSelf, int level, string[] grades)
        {
            string id = GetDistrictId(code);
            return ((IDistrictService)this).GetChildernDistricts(id, includeSelf, level, grades);
        }

        DistrictDTO IDistrictService.GetDistrict(string id)
        {
            // Returns null when the id matches no cached district.
            return GetDistricts(id).FirstOrDefault();
        }

        DistrictDTO IDistrictService.GetDistrictWithCode(string code)
        {
            string id = GetDistrictId(code);
            return ((IDistrictService)this).GetDistrict(id);
        }

        IList<DistrictDTO> IDistrictService.GetDistricts(string[] ids)
        {
            return GetDistricts(ids);
        }

        IList<DistrictDTO> IDistrictService.GetDistrictsWithCode(string[] codes)
        {
            // Each code is resolved separately, so every code costs one scan of the cached list.
            string[] ids = codes.Select(GetDistrictId).ToArray();
            return ((IDistrictService)this).GetDistricts(ids);
        }

        IList<DistrictDTO> IDistrictService.GetRelatedDistricts(string id, bool includeSelf, string[] grades)
        {
            IDistrictService me = this;
            var ancestors = me.GetAncestorDistricts(id, includeSelf, int.MaxValue, grades);
            var children = me.GetChildernDistricts(id, includeSelf, int.MaxValue, grades);

            // The comparer keys on Id, so a district present in both lists appears only once; for
            // example, the district itself when includeSelf is true. Ancestors come first in the
            // result.
            return ancestors.Union(children, new GeneralEqualityComparer<DistrictDTO, string>(x => x.Id)).ToList();
        }

        IList<DistrictDTO> IDistrictService.GetRelatedDistrictsWithCode(string code, bool includeSelf, string[] grades)
        {
            string id = GetDistrictId(code);
            return ((IDistrictService)this).GetRelatedDistricts(id, includeSelf, grades);
        }

        IList<DistrictDTO> IDistrictService.GetRootDistricts()
        {
            // Roots are districts whose SuperId is "0". This includes each 直管县 whose province was
            // not found while the cache was built.
            string[] ids = GetAllDistricts().Where(x => x.SuperId == "0").Select(x => x.Id).ToArray();
            return GetDistricts(ids);
        }

        /// <summary>
        /// 获取所有的省市县
        /// </summary>
        private IList<DistrictDTO> GetAllDistricts()
        {
            IList<DistrictDTO> result = _cacheProvider.GetValueOrDefaultCacheL2(CacheKey.AllDistrict4Business, () =>
            {
                // All three queries use AsNoTracking, so the SuperId and OrderNo edits below
                // change only these in-memory entities and are not saved through the context.
                List<District> districts = districtRepository.Include(x => x.SuperDistrict).Status(ModelStateEnum.Enable).AsNoTracking().ToList();
                List<District> zhiguanxian = districtRepository.Status(ModelStateEnum.Enable).Where(x => x.Grade == "县级" && x.Property == "直管县").AsNoTracking().ToList();
                List<District> shengfen = districtRepository.Status(ModelStateEnum.Enable).Where(x => x.Grade == "省级").AsNoTracking().ToList();

                // Only 直管县 records are re-parented; every other district keeps the SuperId loaded
                // from the database.
                foreach (var dis in districts.Where(x => zhiguanxian.Any(a => a.Id == x.Id)))
                {
                    // Example: Code "123456" gives OrderNo 3456 and looks for a province with Code
                    // "120000". The code needs more than two characters and only digits after the
                    // first two, or Substring or int.Parse throws.
                    dis.OrderNo = int.Parse(dis.Code.Substring(2));
                    var province = shengfen.FirstOrDefault(x => x.Code == (dis.Code.Substring(0, 2) + "0000"));
                    if (province != null)
                    {
                        dis.SuperId = province.Id;
                    }
                    else
                    {
                        // With no matching province the district becomes a root, which is the
                        // SuperId "0" test used by GetRootDistricts.
                        dis.SuperId = "0";
                    }
                }

                // Conversion happens after the edits, so the DTOs carry the new SuperId and
                // OrderNo. Sorting by OrderNo sets the order of the cached list.
                return districts.Select(x => x.ConvertToDistrictDTO()).OrderBy(x => x.OrderNo).ToList();
            });

            return result;
        }

        private IList<DistrictDTO> GetDistricts(params string[] ids)
        {
            // The result follows the cached list's OrderNo order, not the order of the ids passed
            // in.
            return GetAllDistricts().Where(x => ids.Contains(x.Id)).ToList();
        }

        private string GetDistrictId(string code)
        {
            // Codes are matched exactly, and the first match in OrderNo order wins if codes
            // repeat.
            var district = GetAllDistricts().FirstOrDefault(x => x.Code == code);
            if (district == null)
                return null;
            return district.Id;
        }
    }
}
