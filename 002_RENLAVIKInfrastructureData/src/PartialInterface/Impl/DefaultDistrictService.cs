/*
 * Serves district lookups (single records, lists by id or code, ancestors, descendants and roots),
 * keeping enabled records and returning DTOs sorted by OrderNo. The code-based variants first
 * resolve the code to a District and then call the id-based method through an interface cast.
 * Grade filtering goes through FilterGrade, which uses GradeConvert to turn plain grade names into
 * the stored grade form. Most methods open their own context from DbFactory.Instance and dispose
 * it on return. GetRootDistricts queries the injected repository instead.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using TAP.Infrastructure.Data;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.Extension;
using TAP.Persistence;
using TAP.Utility;

namespace RENLAVIK.InfrastructureData.PartialInterface.Impl
{
    public class DefaultDistrictService : IDistrictService
    {
        /// <summary>
        /// Read only by GetRootDistricts; every other method opens its own context.
        /// </summary>
        private readonly IRepository<District, string> _districtRepo;

        public DefaultDistrictService(IRepository<District, string> districtRepo)
        {
            _districtRepo = districtRepo;
        }

        #region Private Function

        /// <summary>
        /// Appends "级" to each entry so caller values match the stored Grade strings, e.g.
        /// {"县","区"} becomes {"县级","区级"}; a null input yields an empty array, which makes
        /// FilterGrade reject every district.
        /// </summary>
        internal static string[] GradeConvert(string[] grade)
        {
            if(grade==null)
            {
                return new List<string>().ToArray();
            }

            return grade.Select(x => x + "级").ToArray();
        }

        #endregion

        #region Port

        /// <summary>
        /// Keeps districts whose Grade is in the converted list, then sorts the survivors by
        /// OrderNo; unlike the lookup methods, it works on entities, not DTOs.
        /// </summary>
        public static IList<District> FilterGrade(IEnumerable<District> list, string[] outgrades)
        {
            var grades = GradeConvert(outgrades);

            return list.Where(x =>
            {
                // Rows graded "县级" are decided by Property instead of by Grade: grades {"区"} keeps
                // a "县级" row whose Property is "区" but drops one with any other Property, and
                // grades {"县"} does the reverse.
                if (x.Grade == "县级")
                {
                    switch (x.Property)
                    {
                        case "区":
                            return grades.Contains("区级");
                        default:
                            return grades.Contains("县级");
                    }

                }

                // Any other grade must match one of the converted grades exactly.
                if (grades.Contains(x.Grade))
                {
                    return true;
                }

                return false;
            }).OrderBy(x => x.OrderNo).ToList();
        }

        IList<DistrictDTO> IDistrictService.GetAncestorDistricts(string id, bool includeSelf, int level, string[] grades)
        {
            // Trimming first means an id of only whitespace returns an empty list without opening
            // a context.
            if (string.IsNullOrEmpty(id?.Trim()))
            {
                return new List<DistrictDTO>();
            }

            using (var context = DbFactory.Instance.GetDbContext())
            {
                // ToList runs the query while the context is still open, so later filtering and
                // conversion work on data already in memory.
                var districts = context.List<District>()
                                           .GetAncestors(id, includeSelf, level)
                                           .AsQueryable()
                                           .Status(ModelStateEnum.Enable)
                                           .ToList();

                // Null or empty grades skip the filter and keep every enabled ancestor.
                if (grades != null&&grades.Any())
                {
                    districts = FilterGrade(districts, grades).ToList();
                }

                return districts.Select(x => x.ConvertToDistrictDTO()).OrderBy(x => x.OrderNo).ToList();
            }
        }

        IList<DistrictDTO> IDistrictService.GetAncestorDistrictsWithCode(string code, bool includeSelf, int level, string[] grades)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                // A code with no matching district returns an empty list, the same result as a bad
                // id.
                var current = context.Get<District>(x => x.Code == code);

                if (current == null)
                {
                    return new List<DistrictDTO>();
                }

                // The cast is needed because the id method is an explicit interface implementation
                // and cannot be called on this directly; it opens a second context while this one
                // is still open.
                return ((IDistrictService)this).GetAncestorDistricts(current.Id, includeSelf, level, grades).OrderBy(x => x.OrderNo).ToList();
            }
        }

        IList<DistrictDTO> IDistrictService.GetChildernDistricts(string id, bool includeSelf, int level, string[] grades)
        {
            // Unlike the ancestor lookup, only null or empty is checked here, so a whitespace id
            // goes on to the query.
            if (string.IsNullOrEmpty(id))
            {
                return new List<DistrictDTO>();
            }

            var oid = Cast.To<int>(id);

            using (var context = DbFactory.Instance.GetDbContext())
            {
                var districts = context.List<District>()
                                           .GetDescendants(id, includeSelf, level)
                                           .AsQueryable()
                                           .Status(ModelStateEnum.Enable)
                                           .ToList();

                // Null or empty grades skip the filter and keep every enabled descendant.
                if (grades != null && grades.Any())
                {
                    districts = FilterGrade(districts, grades).ToList();
                }

                return districts.Select(x => x.ConvertToDistrictDTO()).OrderBy(x => x.OrderNo).ToList();
            }
        }

        IList<DistrictDTO> IDistrictService.GetChildernDistrictsWithCode(string code, bool includeSelf, int level, string[] grades)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                var current = context.Get<District>(x => x.Code == code);

                if (current == null)
                {
                    return new List<DistrictDTO>();
                }

                return ((IDistrictService)this).GetChildernDistricts(current.Id, includeSelf, level, grades).OrderBy(x => x.OrderNo).ToList();
            }
        }

        DistrictDTO IDistrictService.GetDistrict(string id)
        {
            // A null id returns null without touching the database.
            if (id == null)
            {
                return null;
            }

            using (var context = DbFactory.Instance.GetDbContext())
            {
                // Takes the first enabled record with this id and converts it; the result of
                // FirstOrDefault is passed to ConvertToDistrictDTO even when no record matched.
                return context.List<District>(x => x.Id == id)
                              .Status(ModelStateEnum.Enable)
                              .FirstOrDefault()
                              .ConvertToDistrictDTO();
            }
        }

        DistrictDTO IDistrictService.GetDistrictWithCode(string code)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                return context.List<District>(x => x.Code == code)
                              .Status(ModelStateEnum.Enable)
                              .FirstOrDefault()
                              .ConvertToDistrictDTO();
            }
        }

        IList<DistrictDTO> IDistrictService.GetDistricts(string[] ids)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                // Status and id filtering happen before ToList, while DTO conversion and ordering
                // by OrderNo happen in memory afterwards.
                return context.List<District>()
                              .IncludeAll()
                              .Status(ModelStateEnum.Enable)
                              .Where(x => ids.Contains(x.Id))
                              .ToList()
                              .Select(x => x.ConvertToDistrictDTO())
                              .OrderBy(x => x.OrderNo)
                              .ToList();
            }
        }

        IList<DistrictDTO> IDistrictService.GetDistrictsWithCode(string[] codes)
        {
            // Only null returns early; an empty array still runs a query, which matches nothing.
            if (codes == null)
            {
                return new List<DistrictDTO>();
            }

            using (var context = DbFactory.Instance.GetDbContext())
            {
                return context.List<District>(x => codes.Contains(x.Code))
                              .Status(ModelStateEnum.Enable)
                              .ToList()
                              .Select(x => x.ConvertToDistrictDTO())
                              .OrderBy(x => x.OrderNo)
                              .ToList();
            }
        }

        IList<DistrictDTO> IDistrictService.GetRelatedDistricts(string id, bool includeSelf, string[] grades)
        {
            // The ancestor call always passes false for includeSelf, so only the children call can
            // add the district itself. Both calls pass int.MaxValue as level.
            var ancestor = ((IDistrictService)this).GetAncestorDistricts(id, false, int.MaxValue, grades);

            var children = ((IDistrictService)this).GetChildernDistricts(id, includeSelf, int.MaxValue, grades);

            // The two lists are merged and sorted again by OrderNo, because each was sorted only
            // on its own.
            return ancestor.Concat(children).OrderBy(x => x.OrderNo).ToList();
        }

        IList<DistrictDTO> IDistrictService.GetRelatedDistrictsWithCode(string code, bool includeSelf, string[] grades)
        {
            // A code with no match makes both calls return empty lists, so the merged result is
            // empty.
            var ancestor = ((IDistrictService)this).GetAncestorDistrictsWithCode(code, false, int.MaxValue, grades);

            var children = ((IDistrictService)this).GetChildernDistrictsWithCode(code, includeSelf, int.MaxValue, grades);

            return ancestor.Concat(children).OrderBy(x => x.OrderNo).ToList();
        }

        IList<DistrictDTO> IDistrictService.GetRootDistricts()
        {
            // Root districts are the enabled ones whose SuperId is the string "0".
            return _districtRepo.Status(ModelStateEnum.Enable)
                                .Where(x => x.SuperId == "0")
                                .ToList()
                                .Select(x => x.ConvertToDistrictDTO())
                                .OrderBy(x => x.OrderNo)
                                .ToList();
        }

        #endregion
    }
}
