using System.Collections.Generic;
using RENLAVIK.InfrastructureData.DTO;

namespace RENLAVIK.InfrastructureData
{
    /// <summary>
    /// Districts can be looked up by id or by code. In the ancestor and descendant queries, level
    /// limits depth (int.MaxValue means unlimited) and grades filters by grade when it is not null.
    /// </summary>
    public interface IDistrictService
    {
        #region 根据ID获取行政区划
        /// <summary>
        /// 根据行政区划ID获取行政区划
        /// </summary>
        /// <param name="id">行政区划ID</param>
        /// <returns></returns>
        DistrictDTO GetDistrict(string id);

        /// <summary>
        /// 根据行政区划ID获取行政区划
        /// </summary>
        /// <param name="ids">行政区划ID</param>
        /// <returns></returns>
        IList<DistrictDTO> GetDistricts(string[] ids);

        /// <summary>
        /// 选取指定行政区划ID的所有上级
        /// </summary>
        /// <param name="id"></param>
        /// <param name="includeSelf"></param>
        /// <param name="level"></param>
        /// <param name="grades"></param>
        /// <returns></returns>
        IList<DistrictDTO> GetAncestorDistricts(string id, bool includeSelf, int level = int.MaxValue, string[] grades = null);

        /// <summary>
        /// 选取指定行政区划ID的所有下级
        /// </summary>
        /// <param name="id"></param>
        /// <param name="includeSelf"></param>
        /// <param name="level"></param>
        /// <param name="grades"></param>
        /// <returns></returns>
        IList<DistrictDTO> GetChildernDistricts(string id, bool includeSelf, int level = int.MaxValue, string[] grades = null);

        /// <summary>
        /// 选取指定行政区划ID的所有上下级
        /// </summary>
        /// <param name="id"></param>
        /// <param name="includeSelf"></param>
        /// <param name="grades"></param>
        /// <returns></returns>
        IList<DistrictDTO> GetRelatedDistricts(string id, bool includeSelf, string[] grades = null);
        #endregion

        #region 根据编码查询行政区划

        /// <summary>
        /// 通过行政区划的编码获取行政区划
        /// </summary>
        /// <param name="code"></param>
        /// <returns></returns>
        DistrictDTO GetDistrictWithCode(string code);

        /// <summary>
        /// 通过行政区划编码集合获取行政区划集合
        /// </summary>
        /// <param name="codes"></param>
        /// <returns></returns>
        IList<DistrictDTO> GetDistrictsWithCode(string[] codes);

        /// <summary>
        /// 选取指定行政区划编码的所有上级
        /// </summary>
        /// <param name="code"></param>
        /// <param name="includeSelf"></param>
        /// <param name="level"></param>
        /// <param name="grades"></param>
        /// <returns></returns>
        IList<DistrictDTO> GetAncestorDistrictsWithCode(string code, bool includeSelf, int level = int.MaxValue, string[] grades = null);

        /// <summary>
        /// 选取指定行政区划编码的所有下级
        /// </summary>
        /// <param name="code"></param>
        /// <param name="includeSelf"></param>
        /// <param name="level"></param>
        /// <param name="grades"></param>
        /// <returns></returns>
        IList<DistrictDTO> GetChildernDistrictsWithCode(string code, bool includeSelf, int level = int.MaxValue, string[] grades = null);

        /// <summary>
        /// 选取指定行政区划编码的所有上下级
        /// </summary>
        /// <param name="code"></param>
        /// <param name="includeSelf"></param>
        /// <param name="grades"></param>
        /// <returns></returns>
        IList<DistrictDTO> GetRelatedDistrictsWithCode(string code, bool includeSelf, string[] grades = null);

        #endregion

        /// <summary>
        /// 获取所有根节点
        /// </summary>
        /// <returns></returns>
        IList<DistrictDTO> GetRootDistricts();
    }
}
