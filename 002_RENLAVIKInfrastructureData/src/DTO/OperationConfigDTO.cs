using System.Runtime.Serialization;


namespace RENLAVIK.InfrastructureData.DTO{
	/// <summary>
	/// 操作配置数据传输类。
	/// </summary>
	
	[DataContract(IsReference = true)]
	public class OperationConfigDTO{
		/// <summary>
		/// 获取操作标签。
		/// </summary>
		[DataMember]
		public string OperationTag{get; set; }
		/// <summary>
		/// 获取操作是否授权。
		/// </summary>
		[DataMember]
		public bool IsAuthorize { get; set; }
	}
}
