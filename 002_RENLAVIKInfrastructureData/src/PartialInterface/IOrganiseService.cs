/*
 * Declares read access to organisations as OrganiseDTO: by id, related, ancestor, child, district,
 * root and all, plus grade comparison and relation checks between two organisations.
 */
using System.Collections.Generic;
using Entity = RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.DTO;

namespace RENLAVIK.InfrastructureData.PartialInterface
{
    public interface IOrganiseService
    {
        OrganiseDTO GetOrganization(string id);

        IList<OrganiseDTO> GetOrganizations(params string[] ids);

        /// <summary>
        /// 比较单位层次，a==b,返回0，a>b返回1,a< b返回-1
        /// </summary>
        /// <param name="gradeA"></param>
        /// <param name="gradeB"></param>
        /// <returns></returns>
        int CompareOrganiseGradeEnum(string gradeA, string gradeB);

        /// <summary>
        /// 获取关系密切的单位，含本单位和祖先单位
        /// </summary>
        /// <param name="orgId"></param>
        /// <returns></returns> 
        IList<OrganiseDTO> GetRelatedOrganizations(string orgId);

        /// <summary>
        /// includeSelf defaults to false, level to int.MaxValue and grades to null, the same
        /// defaults as GetChildernOrganizations.
        /// </summary>
        IList<OrganiseDTO> GetAncestorOrganizations(string id, bool includeSelf = false, int level = int.MaxValue, string[] grades = null);

        IList<OrganiseDTO> GetChildernOrganizations(string id, bool includeSelf = false, int level = int.MaxValue, string[] grades = null);

        /// <summary>
        /// nature is an OrganizationNature flags value defaulting to Administraion; All combines
        /// both bits.
        /// </summary>
        IList<OrganiseDTO> GetOrganisationsByDistrictCode(string districtCode, OrganizationNature nature = OrganizationNature.Administraion);

        /// <summary>
        /// checkMode defaults to Ancestors; TreeNodeRelationCheckMode is a flags enum, so Ancestors
        /// | Descendants can be passed.
        /// </summary>
        TreeNodeRelationDTO<OrganiseDTO> CheckRelationShip(string keya, string keyb, TreeNodeRelationCheckMode checkMode = TreeNodeRelationCheckMode.Ancestors);

        IList<OrganiseDTO> GetRootOrganisations();

        IList<OrganiseDTO> GetAllOrganizations();


    }
}
