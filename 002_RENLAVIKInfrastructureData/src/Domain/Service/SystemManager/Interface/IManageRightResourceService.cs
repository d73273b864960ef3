/*
 * Declares right resource management and, unlike the other manage services here, does not extend
 * ISoltetroComponent. It reads purview items by resource, or by app code and resource type. It
 * manages resource data sources, and it lists, deletes, fetches remote copies of and uploads app
 * resources. Its UploadRightResource defaults append to false, while IRightResourceManagerService
 * defaults it to true.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO;
using RENLAVIK.InfrastructureData.DTO;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    public interface IManageRightResourceService
    {
        /// <summary>
        /// 获取资源权限项
        /// </summary>
        /// <param name="resid"></param>
        /// <returns></returns>
        IList<PurviewItem> GetPurviews(string resid);

        /// <summary>
        /// 获取应用系统（模块）的资源权限项
        /// </summary>
        /// <param name="appcode"></param>
        /// <param name="resourceType"></param>
        /// <returns></returns>
        IList<PurviewItem> GetPurviews(string appcode,string resourceType);


        /// <summary>
        /// appCode may be omitted, and then it arrives as null.
        /// </summary>
        IList<AppResourceDataSourceViewModel> GetAppResourceDataSources(string appCode = null);
        AppResourceDataSourceViewModel GetAppResourceDataSource(string id);

        void AddAppResourceDataSource(NameValueCollection data);

        void ModifyAppResourceDataSource(string id, NameValueCollection data);

        void DeleteAppResourceDataSource(string id);

        /// <summary>
        /// Ordering passes only an id array, and its sequence is the order.
        /// </summary>
        void OrderAppResourceDataSource(string[] ids);



        #region shiye

        /// <summary>
        /// 删除资源,防止有下级资源，故删除下级资源及所有关联资源
        /// </summary>
        /// <param name="ids"></param>
        int DeleteAppResources(params string[] ids);

        /// <summary>
        /// superId defaults to null.
        /// </summary>
        IList<AppResourceViewModel> GetChildrenAppResources(string superId=null);

        AppResourceViewModel GetAppResource(string id);

        /// <summary>
        /// Two overloads: an app code with an array of types, or a single configuration id.
        /// </summary>
        IList<AppResourceViewModel> GetAppResources(string appCode, string[] types);

        IList<AppResourceViewModel> GetAppResources(string configId);

        /// <summary>
        /// Remote resources come back as RemoteRightResourceDTO, the same type
        /// IRightResourceReceiver loads.
        /// </summary>
        IList<RemoteRightResourceDTO> GetRemoteResources(string appcode, string resourceType);

        IList<RemoteRightResourceDTO> GetRemoteResources(string configId);

        /// <summary>
        /// 上传权限资源
        /// </summary>
        /// <param name="appCode"></param>
        /// <param name="resourceType"></param>
        /// <param name="ids"></param>
        /// <param name="append">不管类型为非树形数据如Id，假如为树形结构数据，为假时，从根节点开始上传数据，否则不检查父节点是否已经上传</param>
        int UploadRightResource(string appCode, string resourceType, string[] ids = null, bool append = false);


        #endregion
    }
}
