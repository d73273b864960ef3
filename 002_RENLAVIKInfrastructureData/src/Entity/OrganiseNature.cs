using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// 单位性质
    /// </summary>
    public enum OrganiseNature
    {
        /// <summary>
        /// 行政
        /// </summary>
        XingZheng = 0,
        /// <summary>
        /// 事业
        /// </summary>
        ShiYe = 1
    }
}
