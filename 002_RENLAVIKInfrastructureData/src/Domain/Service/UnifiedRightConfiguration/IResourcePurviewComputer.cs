/*
 * Maps a list of ResourcePurviewItem to another list of the same type, so a result can be passed
 * back into Compute.
 */
using System.Collections.Generic;
using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO;

namespace RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration
{
    public interface IResourcePurviewComputer
    {
        /// <summary>
        /// 计算有效权限
        /// </summary>
        /// <param name="purviewItems"></param>
        /// <returns></returns>
        IList<ResourcePurviewItem> Compute(IList<ResourcePurviewItem> purviewItems);
    }
}
