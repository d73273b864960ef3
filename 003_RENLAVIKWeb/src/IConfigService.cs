/*
 * WCF contract for reading configuration: code items looked up by type and code name, and
 * application configurations, either all of them or one by code.
 */
using System.Collections.Generic;
using System.ServiceModel;
using RENLAVIK.Web.DTO;

namespace RENLAVIK.Web
{
    /// <summary>
    /// 配置服务
    /// </summary>
    [ServiceContract]
    public interface IConfigService
    {
        /// <summary>
        /// Returns a single code item for a type and code name; unlike GetCodeItemOrDefault, this
        /// contract states no fallback.
        /// </summary>
        [OperationContract]
        CodeItem GetCodeItem(string typeName, string codeName);

        /// <summary>
        /// 获取系统参数信息，如果没有则返回默认传入的缺省。
        /// </summary>
        /// <param name="typeName">数据类别ID</param>
        /// <param name="codeName">key值</param>
        /// <param name="defaultCodeItem">默认的缺省信息，如果找不到就返回它</param>
        /// <returns>debaultCodeItem或者系统参数信息</returns>
        /// <exception cref="ArgumentNullException">typeName或者codeName为null</exception>
        [OperationContract]
        CodeItem GetCodeItemOrDefault(string typeName, string codeName, CodeItem defaultCodeItem);

        /// <summary>
        /// 返回数据类别的系统参数
        /// </summary>
        /// <param name="typeName">Key值</param>
        /// <returns>系统参数列表</returns>
        [OperationContract]
        IEnumerable<CodeItem> GetCodeItems(string typeName);

        /// <summary>
        /// 获取应用配置
        /// </summary>
        /// <returns>返回应用配置信息数组。找不到返回空数组。</returns>
        [OperationContract]
        IEnumerable<ApplicationConfigDTO> GetApplicationConfigs();

        /// <summary>
        /// Returns one application configuration, selected by its application code; the contract
        /// does not say what a missing code returns.
        /// </summary>
        [OperationContract]
        ApplicationConfigDTO GetApplicationConfig(string appCode);
    }
}
