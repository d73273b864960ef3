/*
 * Declares district management: add, modify and delete, lookup by id, name and code existence
 * checks, and child and full listings, with item ordering from ISaveItemOrderService.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using TAP.Utility.Plus4MEF;
namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    public interface IManageDistrictService : ISaveItemOrderService, ISoltetroComponent
    {
        string AddDistrict(NameValueCollection data);

        string ModifyDistrict(NameValueCollection data);

        /// <summary>
        /// Deletes by id only, while IDistrictDao.DeleteDistrict takes both id and code.
        /// </summary>
        void DeleteDistrict(string id);

        DistrictViewModel GetDistrict(string id);

        bool NameIsExists(string name);

        bool CodeIsExists(string code);
        /// <summary>
        /// 获取子行政区划
        /// </summary>
        /// <param name="id"></param>
        /// <param name="grades">获取特定行政等级的行政区划,为空、或无项，返回所有level的行政区划</param>
        /// <returns></returns>
        IList<DistrictViewModel> GetChildrenDistrict(string id, string[] grades=null);

        IList<DistrictViewModel> GetAllDistrict();
    }
}
