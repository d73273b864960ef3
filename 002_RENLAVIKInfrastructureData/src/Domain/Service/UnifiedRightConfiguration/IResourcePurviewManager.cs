using System.Collections.Generic;
using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO;

namespace RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration
{
    /// <summary>
    /// 统一权限配置
    /// </summary>
    public interface IResourcePurviewManager 
    {
        /// <summary>
        /// 保存用户权限
        /// </summary>
        /// <param name="userId"></param>
        /// <param name="resid"></param>
        /// <param name="purviewItems"></param>
        void SaveUserRight(string userId,string resid, IEnumerable<PurviewItem> purviewItems);
        /// <summary>
        /// 保存角色权限
        /// </summary>
        /// <param name="roleId"></param>
        /// <param name="resid"></param>
        /// <param name="purviewItems"></param>
        void SaveRoleRight(string roleId, string resid, IEnumerable<PurviewItem> purviewItems);

    }
}
