using RENLAVIK.InfrastructureData.DTO;
using System.Collections.Generic;

namespace RENLAVIK.InfrastructureData
{
    /// <summary>
    /// 构件仓库服务接口
    /// </summary>
    public interface IComponentService
    {
        /// <summary>
        /// 获取构件
        /// </summary>
        /// <param name="appCode"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        IEnumerable<ComponentInfoDTO> GetComponents(string name = null, string appCode = null);

        /// <summary>
        /// 通过构件ID获取构件
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        ComponentInfoDTO GetComponent(string id);

        /// <summary>
        /// 保存构件
        /// </summary>
        /// <param name="componentInfo"></param>
        void SaveComponent(ComponentInfoDTO componentInfo);

        /// <summary>
        /// 删除构件
        /// </summary>
        /// <param name="componentId"></param>
        void DeleteComponent(string componentId);

        /// <summary>
        /// 判断服务是否存在
        /// </summary>
        /// <param name="appCode"></param>
        /// <param name="serviceName"></param>
        /// <returns></returns>
        bool ServiceExists(string appCode, string serviceName);
    }
}
