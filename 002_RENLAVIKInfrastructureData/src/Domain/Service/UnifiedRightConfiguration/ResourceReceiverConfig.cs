using RENLAVIK.InfrastructureData.DTO;
using TAP.Utility;
using RENLAVIK.InfrastructureData.Domain.Service.MsgCenter.Interface;

namespace RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration
{
    /// <summary>
    /// 资源参数设置
    /// </summary>
    class ResourceReceiverConfig
    {
        /// <summary>
        /// 权限项归属应用程序标识
        /// </summary>
        public string AppCode { get; set; }
        /// <summary>
        /// 接收器标识
        /// </summary>
        public string ReceiverType { get; set; }
        /// <summary>
        /// 接收器参数配置
        /// </summary>
        public string ReceiverParams { get; set; }
        /// <summary>
        /// 资源类型标识
        /// </summary>
        public string ResourceType { get; set; }
        /// <summary>
        /// 操作标识
        /// </summary>
        public string RightNameValue { get; set; }
    }
}
