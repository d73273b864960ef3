using System;
using System.ComponentModel.DataAnnotations.Schema;
using TAP.Infrastructure.Domain;

namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// 资源权限
    /// </summary>
    public class ResourcePurview : IEntity<string>
    {
        #region  标识
        /// <summary>
        /// 角色资源标识
        /// </summary>
        public const string ResidRole = "ROLE:";
        /// <summary>
        /// CreateResourcePurview - const Host Type
        /// </summary>
        public const string CRED = "CRED";
        #endregion

        #region  表名定义
        /// <summary>
        /// 表名
        /// </summary>
        public const string TableName = "RESOURCEPURVIEW";
        #endregion

        #region 成员列表
        /// <summary>
        ///  资源Id
        /// </summary>
        public string ResId { get; set; }
        /// <summary>
        /// 主机类型
        /// </summary>
        public string HostType { get; set; }
        /// <summary>
        /// 主机Id
        /// </summary>
        public string HostId { get; set; }
        /// <summary>
        ///  权限规则
        /// </summary>

        public string Purview { get; set; }
        /// <summary>
        ///  Guid
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 关联的资源
        /// </summary>
        [ForeignKey("ResId")]
        public virtual AppResource AppResource { get; set; }
        #endregion
    }
}
