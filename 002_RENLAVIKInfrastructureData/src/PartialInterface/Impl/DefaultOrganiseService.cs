/*
 * Reads organisation units from the database and returns them as OrganiseDTO lists. Most queries
 * keep only enabled units and sort the result by OrderNo. Each method opens its own context from
 * DbFactory and disposes it before returning, so no state is shared between calls. Tree queries go
 * through the GetAncestors and GetDescendants extensions. Grade comparison is handed to the
 * injected grade service and touches no database here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.Extension;
using TAP.Persistence;

namespace RENLAVIK.InfrastructureData.PartialInterface.Impl
{
    /// <summary>
    /// Each member is implemented explicitly, so it can only be called through an IOrganiseService
    /// reference.
    /// </summary>
    public class DefaultOrganiseService : IOrganiseService
    {
        /// <summary>
        /// Only CompareOrganiseGradeEnum uses this field.
        /// </summary>
        private readonly IOrganiseGradeService _organiseGradeService;
        public DefaultOrganiseService(IOrganiseGradeService organiseGradeService)
        {
            this._organiseGradeService = organiseGradeService;
        }

        /// <summary>
        /// Returns B's Level minus A's Level, so the sign shows which grade has the higher level
        /// number. For example, A at level 2 and B at level 5 gives 3, and equal levels give 0.
        /// </summary>
        int IOrganiseService.CompareOrganiseGradeEnum(string gradeA, string gradeB)
        {
            if (string.IsNullOrEmpty(gradeA))
            {
                throw new ArgumentOutOfRangeException("参数a的数值为Unkonw，无法比较！");
            }
            if (string.IsNullOrEmpty(gradeB))
            {
                throw new ArgumentOutOfRangeException("参数b的数值为Unkonw，无法比较！");
            }
            OrganiseGradeDTO gradeObjectA = _organiseGradeService.GetOrganiseGrade(gradeA);
            var gradeObjectB = _organiseGradeService.GetOrganiseGrade(gradeB);

            return gradeObjectB.Level - gradeObjectA.Level;
        }

        OrganiseDTO IOrganiseService.GetOrganization(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                throw new ArgumentNullException("无法查询Id为空的对应机构");
            }
            using (var eDbContext = DbFactory.Instance.GetDbContext())
            {
                var org = eDbContext.List<Organise>().Get(id).ConvertToOrganiseDTO();
                // A unit that is missing or not enabled comes back as null, the same as one the
                // caller may not see.
                return org != null && org.Status == ModelStateEnum.Enable ? org : null;
            }
        }

        IList<OrganiseDTO> IOrganiseService.GetOrganizations(params string[] ids)
        {
            // A call with no ids is rejected here rather than returning an empty list.
            if (ids.Length == 0) { throw new ArgumentOutOfRangeException("没有传入任何的Id值"); }
            if (ids.Any(string.IsNullOrEmpty)) { throw new ArgumentOutOfRangeException("传入的Id存在空值"); }
            using (var eDbContext = DbFactory.Instance.GetDbContext())
            {
                // The id filter runs in the query. AsEnumerable moves the DTO conversion and the
                // enabled-status filter into memory. An id passed twice still matches its unit
                // once, because Contains only tests membership.
                return eDbContext.List<Organise>().Where(x => ids.Contains(x.Id)).AsEnumerable().Select(x => x.ConvertToOrganiseDTO()).GetEnable(x => x.Status).OrderBy(x => x.OrderNo).ToList();
            }
        }

        IList<OrganiseDTO> IOrganiseService.GetAllOrganizations()
        {
            using (var eDbContext = DbFactory.Instance.GetDbContext())
            {
                // Unlike GetOrganizations, the status filter here is part of the database query,
                // and only the DTO conversion runs in memory.
                return eDbContext.List<Organise>().Status(ModelStateEnum.Enable).AsEnumerable().Select(x => x.ConvertToOrganiseDTO()).OrderBy(x => x.OrderNo).ToList();
            }
        }

        IList<OrganiseDTO> IOrganiseService.GetRelatedOrganizations(string orgId)
        {
            using (var eDbContext = DbFactory.Instance.GetDbContext())
            {
                // Both walks exclude the unit itself and pass Int32.MaxValue, so the depth is
                // effectively unlimited. No status filter applies until after the two lists are
                // joined.
                var descendants = eDbContext.List<Organise>().GetDescendants(orgId, false, Int32.MaxValue);
                var ancestors = eDbContext.List<Organise>().GetAncestors(orgId, false, Int32.MaxValue);
                // Descendants and ancestors are put into one list, converted, filtered to enabled
                // units, and sorted once by OrderNo, so the two groups end up mixed together.
                return descendants.Concat(ancestors).Select(x => x.ConvertToOrganiseDTO()).GetEnable(x => x.Status).OrderBy(x => x.OrderNo).ToList();
            }
        }
        IList<OrganiseDTO> IOrganiseService.GetAncestorOrganizations(string id, bool includeSelf, int level, string[] grades)
        {
            using (var eDbContext = DbFactory.Instance.GetDbContext())
            {
                // AsQueryable lets the Status extension filter the in-memory ancestor list. ToList
                // then fixes the result before the context is disposed.
                var entities = eDbContext.List<Organise>().GetAncestors(id, includeSelf, level).AsQueryable().Status(ModelStateEnum.Enable).ToList();
                // A null or empty grades array means no grade filter. In that case the order from
                // GetAncestors is kept and not sorted by OrderNo.
                if (grades == null || grades.Length == 0)
                {
                    return entities.Select(x => x.ConvertToOrganiseDTO()).ToList();
                }
                else
                {
                    return entities.Where(x => grades.Contains(x.Grade)).Select(x => x.ConvertToOrganiseDTO()).OrderBy(x => x.OrderNo).ToList();
                }
            }
        }

        IList<OrganiseDTO> IOrganiseService.GetChildernOrganizations(string id, bool includeSelf, int level, string[] grades)
        {
            using (var eDbContext = DbFactory.Instance.GetDbContext())
            {
                // This mirrors GetAncestorOrganizations, but walks downward from the unit with the
                // same includeSelf, level and grades rules.
                var entities = eDbContext.List<Organise>().GetDescendants(id, includeSelf, level).AsQueryable().Status(ModelStateEnum.Enable).ToList();
                if (grades == null || grades.Length == 0)
                {
                    return entities.Select(x => x.ConvertToOrganiseDTO()).ToList();
                }
                else
                {
                    return entities.Where(x => grades.Contains(x.Grade)).Select(x => x.ConvertToOrganiseDTO()).OrderBy(x => x.OrderNo).ToList();
                }
            }
        }
        IList<OrganiseDTO> IOrganiseService.GetOrganisationsByDistrictCode(string districtCode, OrganizationNature nature)
        {
            using (var eDbContext = DbFactory.Instance.GetDbContext())
            {
                var query = eDbContext.List<Organise>().Status(ModelStateEnum.Enable).Where(x => x.RegionCode == districtCode);
                List<string> natures = new List<string>();
                // The nature flags are combined as bits, so both kinds can be asked for at once.
                // If neither flag is set, natures stays empty and the method returns an empty
                // list.
                if ((nature & OrganizationNature.Administraion) == OrganizationNature.Administraion)
                {
                    natures.Add(Organise.XingZheng);
                }
                if ((nature & OrganizationNature.Institution) == OrganizationNature.Institution)
                {
                    natures.Add(Organise.ShiYe);
                }

                // The region, status and nature filters run in the query. ToList loads the rows
                // before conversion and sorting happen in memory.
                return query.Where(x => natures.Contains(x.Nature)).ToList().Select(x => x.ConvertToOrganiseDTO()).OrderBy(x => x.OrderNo).ToList();
            }
        }

        IList<OrganiseDTO> IOrganiseService.GetRootOrganisations()
        {
            using (var efContext = DbFactory.Instance.GetDbContext())
            {
                // A SuperId of "0" marks a unit with no parent. Disabled roots are dropped.
                var entities = efContext.List<Organise>().Where(x => x.SuperId == "0").Status(ModelStateEnum.Enable).ToList();
                return entities.Select(x => x.ConvertToOrganiseDTO()).OrderBy(x => x.OrderNo).ToList();
            }
        }
        TreeNodeRelationDTO<OrganiseDTO> IOrganiseService.CheckRelationShip(string keya, string keyb, TreeNodeRelationCheckMode checkMode)
        {
            if (string.IsNullOrEmpty(keya))
            {
                throw new ArgumentNullException("无法查询Id为空的对应机构");
            }
            if (string.IsNullOrEmpty(keyb))
            {
                throw new ArgumentNullException("无法查询Id为空的对应机构");
            }

            using (var eDbContext = DbFactory.Instance.GetDbContext())
            {
                // The lookups throw, rather than return null, when a key is missing or its unit is
                // not enabled.
                var ea = eDbContext.List<Organise>().Get(keya).ConvertToOrganiseDTO();
                if (ea == null) throw new NullReferenceException("没有找到keya所对应的机构");
                var eb = eDbContext.List<Organise>().Get(keyb).ConvertToOrganiseDTO();
                if (eb == null) throw new NullReferenceException("没有找到keyb所对应的机构");
                if (ea.Status != ModelStateEnum.Enable)
                {
                    throw new ArgumentException("对应keya的机构处于非启用状态");
                }
                if (eb.Status != ModelStateEnum.Enable)
                {
                    throw new ArgumentException("对应keyb的机构处于非启用状态");
                }
                // The result starts as NoRelation at Level 0. That is what comes back when no
                // selected check finds a match.
                TreeNodeRelationDTO<OrganiseDTO> result = new TreeNodeRelationDTO<OrganiseDTO>
                {
                    A = ea,
                    B = eb,
                    Relation = TreeNodeRelationEnum.NoRelation,
                    Level = 0
                };

                // Ancestors mode asks whether A appears among B's ancestors. If so, Level is A's
                // 1-based position in that list. For example, a match at index 2 gives Level 3.
                if ((checkMode & TreeNodeRelationCheckMode.Ancestors) == TreeNodeRelationCheckMode.Ancestors)
                {
                    var ancestorsOfB = eDbContext.List<Organise>().GetAncestors(eb.Id, false, Int32.MaxValue);
                    if (ancestorsOfB != null && ancestorsOfB.Count > 0)
                    {

                        for (var j = 0; j < ancestorsOfB.Count; j++)
                        {
                            if (ancestorsOfB[j].Id == ea.Id)
                            {
                                result.Relation = TreeNodeRelationEnum.Ancestors;
                                result.Level = j + 1;
                                break;
                            }
                        }
                    }
                }
                // Descendants mode asks whether B appears among A's ancestors, which makes A a
                // descendant of B. This check runs second, so if both flags are set and both
                // match, its result overwrites the Ancestors one.
                if ((checkMode & TreeNodeRelationCheckMode.Descendants) == TreeNodeRelationCheckMode.Descendants)
                {
                    var ancestorsOfA = eDbContext.List<Organise>().GetAncestors(ea.Id, false, Int32.MaxValue);
                    if (ancestorsOfA != null && ancestorsOfA.Count > 0)
                    {

                        for (var j = 0; j < ancestorsOfA.Count; j++)
                        {
                            if (ancestorsOfA[j].Id == eb.Id)
                            {
                                result.Relation = TreeNodeRelationEnum.Descendants;
                                result.Level = j + 1;
                                break;
                            }
                        }
                    }
                }
                return result;
            }
        }
    }
}
