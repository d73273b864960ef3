using System.Collections.Generic;
using System.Runtime.Serialization;


namespace RENLAVIK.InfrastructureData.DTO{
	/// <summary>
	/// 用户资源权限数据传输类。
	/// </summary>
	[DataContract(IsReference = true)]
	public class UserRightDTO{
		/// <summary>
		/// 获取资源的唯一标识。
		/// </summary>
		[DataMember]
		public string ResourceId { get; set; }
		/// <summary>
		/// 获取资源类型。
		/// </summary>
		[DataMember]
		public string ResourceTypeTag { get; set; }
		/// <summary>
		/// 获取资源的访问权限配置。
		/// </summary>
		[DataMember]
		public IList<OperationConfigDTO> OperationConfigs { get; set; }
	}
}
