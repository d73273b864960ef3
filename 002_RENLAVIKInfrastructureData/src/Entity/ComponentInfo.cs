using TAP.Infrastructure.Domain;
using RENLAVIK.InfrastructureData.Enums;

namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// 类名：ComponentInfo
    /// 属性描述：组件信息
    /// </summary>
    public class ComponentInfo : IEntity<string>
    {
        /// <summary>
        /// 取得或设置ID
        /// </summary>	
        public string Id { get; set; }

        /// <summary>
        /// 取得或设置ComponentName
        /// </summary>
        public string ComponentName { get; set; }

        /// <summary>
        /// 取得或设置ComponentUse
        /// </summary>
        public ComponentUse ComponentUse { get; set; }
        
        /// <summary>
        /// 取得或设置ComponentType
        /// </summary>
        public ComponentType ComponentType { get; set; }

        /// <summary>
        /// 取得或设置Location
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// 取得或设置AccessLevel
        /// </summary>
        public AccessLevel AccessLevel { get; set; }

        /// <summary>
        /// 取得或设置Remark
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 取得或设置Config
        /// </summary>
        public string Config { get; set; }
    }
}
