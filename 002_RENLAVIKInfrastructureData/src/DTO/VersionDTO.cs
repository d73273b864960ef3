using System;

namespace RENLAVIK.InfrastructureData.DTO{
    /// <summary>
    /// Version record passed between layers. It has no DataContract attributes, so it is serialized
    /// by its public properties.
    /// </summary>
    public class VersionDTO{
		/// <summary>
        /// (Id)获取或设置主键,版本标识
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// (VersionType)获取或设置版本类型,可以是分支版本、线上版本、临时分支版本、备份版本等
        /// </summary>
        public int? VersionType { get; set; }
        /// <summary>
        /// (AreaCode)获取或设置地区代码
        /// </summary>
        public string AreaCode { get; set; }
		/// <summary>
        /// (VersionNo)获取或设置版本号,从0开始递增
        /// </summary>
        public string VersionNo { get; set; }
        /// <summary>
        /// (ParentId)获取或设置父版本标识
        /// </summary>
        public string ParentId { get; set; }
		/// <summary>
        /// (OrgDiagramVersionId)获取或设置组织机构版本标识
        /// </summary>
        public string OrgDiagramVersionId { get; set; }
		/// <summary>
        /// (BussinessVersionId)获取或设置业务流程版本标识
        /// </summary>
        public string BussinessVersionId { get; set; }
		/// <summary>
        /// (DistributeDate)获取或设置该版本发布时间,需要确保为7天或者14天，如果不能配置,向上归类到最接近的一个区间。
        /// </summary>
        public DateTime? DistributeDate { get; set; }
		/// <summary>
        /// (StartDate)获取或设置开始时间
        /// </summary>
        public DateTime? StartDate { get; set; }
        /// <summary>
        /// (OrderNo)获取或设置备用字段，用于展示顺序调整
        /// </summary>
        public int? OrderNo { get; set; }
        /// <summary>
        /// (CreateTime)获取或设置新增日期
        /// </summary>
        public DateTime? CreateTime { get; set; }
        /// <summary>
        /// (CreateUserId)获取或设置新增人Id
        /// </summary>
        public string CreateUserId { get; set; }
        /// <summary>
        /// (LastModifyTime)获取或设置修改日期
        /// </summary>
        public DateTime? LastModifyTime { get; set; }
        /// <summary>
        /// (LastModifyUserId)获取或设置修改人
        /// </summary>
        public string LastModifyUserId { get; set; }
        /// <summary>
        /// (ParentFlowVersionId)获取或设置业务版本号
        /// </summary>
        public string ParentFlowVersionId { get; set; }
        /// <summary>
        /// (Status)获取或设置版本状态，可以是不可用、可用、备用等
        /// </summary>
        public int Status{ get; set; }
	}
}
