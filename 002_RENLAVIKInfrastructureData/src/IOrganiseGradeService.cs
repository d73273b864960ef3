using RENLAVIK.InfrastructureData.DTO;
using System.Collections.Generic;

namespace RENLAVIK.InfrastructureData
{
    /// <summary>
    /// 机构类型服务接口
    /// <para>opm_organise_grade</para>
    /// </summary>
    public interface IOrganiseGradeService
    { 
        /// <summary>
        /// 查询所有机构类型
        /// </summary>
        /// <returns></returns>
        IList<OrganiseGradeDTO> GetOrganiseGrades();
        /// <summary>
        /// 查询机机构类型
        /// </summary>
        /// <param name="value">机构类型编码</param>
        /// <returns></returns>
        OrganiseGradeDTO GetOrganiseGrade(string value);
    }
}
