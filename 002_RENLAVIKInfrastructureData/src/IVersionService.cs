using RENLAVIK.InfrastructureData.DTO;

namespace RENLAVIK.InfrastructureData
{
    /// <summary>
    /// 版辩服务辩接口
    /// </summary>
    public interface IVersionService
    {
        /// <summary>
        /// 添加
        /// </summary>
        /// <param name="ver"></param>
        void AddVersion(VersionDTO ver);
        /// <summary>
        /// 修改
        /// </summary>
        /// <param name="ver"></param>
        void ModifyVersion(VersionDTO ver);
        /// <summary>
        /// 删除
        /// </summary>
        /// <param name="id"></param>
        void DeleteVersion(string id);

        /// <summary>
        /// 获取版本
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        VersionDTO GetVersion(string id);
    }

}
