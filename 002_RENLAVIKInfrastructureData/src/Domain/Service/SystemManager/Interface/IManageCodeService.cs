/*
 * Declares management of code types and the code entries under them. Lookups go by database name,
 * application code, type name or id. Add, modify, delete and ordering exist at both levels, and
 * new or changed records are passed as name/value collections.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using TAP.Utility.Plus4MEF;
namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    public interface IManageCodeService : ISoltetroComponent
    {

        IList<CodeTypeViewModel> GetAllCodeType();

        IList<CodeTypeViewModel> GetCodeTypesByDbName(string dbName);

        IList<CodeTypeViewModel> GetCodeTypesByAppCode(string appCode);

        IList<CodeInfoViewModel> GetCodeInfosByTypeName(string typeName);

        /// <summary>
        /// 通过id获取代码类型
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        CodeTypeViewModel GetCodeType(string id);

        CodeInfoViewModel GetCodeInfo(string id);

        void AddCodeType(NameValueCollection data);

        void ModifyCodeType(NameValueCollection data);

        void DeleteCodeType(string id);

        /// <summary>
        /// Both ordering calls take only an id array, so its sequence carries the order.
        /// </summary>
        void OrderCodeType(string[] orderIds);

        void AddCodeInfo(NameValueCollection data);

        void ModifyCodeInfo(NameValueCollection data);

        void DeleteCodeInfo(string id);

        void OrderCodeInfo(string[] orderIds);

    }
}
