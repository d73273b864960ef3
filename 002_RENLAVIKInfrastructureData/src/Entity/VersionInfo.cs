using System;
using TAP.Infrastructure.Domain;

namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// 类名：VersionInfo
    /// 属性描述：版本信息
    /// </summary>
    public class VersionInfo : IEntity<string>
    {
        /// <summary>
        /// 取得或设置ID
        /// </summary>	
        public string Id { get; set; }

        /// <summary>
        /// 取得或设置VersionType
        /// </summary>
        public int? VersionType { get; set; }

        /// <summary>
        /// 取得或设置AreaCode
        /// </summary>
        public string AreaCode { get; set; }

        /// <summary>
        /// 取得或设置VersionNo
        /// </summary>
        public string VersionNo { get; set; }

        /// <summary>
        /// 取得或设置ParentId
        /// </summary>
        public string ParentId { get; set; }

        /// <summary>
        /// 取得或设置OrgDiagramVersionId
        /// </summary>
        public string OrgDiagramVersionId { get; set; }

        /// <summary>
        /// 取得或设置BussinessVersionId
        /// </summary>
        public string BussinessVersionId { get; set; }

        /// <summary>
        /// 取得或设置DistributeDate
        /// </summary>
        public DateTime? DistributeDate { get; set; }

        /// <summary>
        /// 取得或设置StartDate
        /// </summary>
        public DateTime? StartDate { get; set; }

        /// <summary>
        /// 取得或设置OrderNo
        /// </summary>
        public int? OrderNo { get; set; }

        /// <summary>
        /// 取得或设置CreateTime
        /// </summary>
        public DateTime? CreateTime { get; set; }

        /// <summary>
        /// 取得或设置CreateUserId
        /// </summary>
        public string CreateUserId { get; set; }

        /// <summary>
        /// 取得或设置LastModifyTime
        /// </summary>
        public DateTime? LastModifyTime { get; set; }

        /// <summary>
        /// 取得或设置LastModifyUserId
        /// </summary>
        public string LastModifyUserId { get; set; }

        /// <summary>
        /// 取得或设置ParentFlowVersionId
        /// </summary>
        public string ParentFlowVersionId { get; set; }

        /// <summary>
        /// 取得或设置Status
        /// </summary>
        public int Status { get; set; }
    }
}
