using System.Collections.Generic;
using RENLAVIK.InfrastructureData.DTO;

namespace RENLAVIK.InfrastructureData
{
    /// <summary>
    /// Application configuration entries, either all of them or one per application code.
    /// </summary>
    public interface IApplicationConfigService
    {
        /// <summary>
        /// 读取所有的应用程序配置项
        /// </summary>
        /// <returns></returns>
        IEnumerable<ApplicationConfigDTO> GetApplicationConfigs();

        /// <summary>
        /// 获取应用程序配置项
        /// </summary>
        /// <param name="appCode"></param>
        /// <returns></returns>
        ApplicationConfigDTO GetApplicationConfig(string appCode);
    }
}
