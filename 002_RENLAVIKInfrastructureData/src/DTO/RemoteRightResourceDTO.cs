using System.Runtime.Serialization;

namespace RENLAVIK.InfrastructureData.DTO{
	///	<summary>
	/// 远程权限资源数据传输类。
	///	</summary>
	[DataContract(IsReference = true)]
	public class RemoteRightResourceDTO {
		///	<summary>
		/// 获取资源的唯一标识。
		///	</summary>
		[DataMember]
		public string Id { get; set; }
		///	<summary>
		///	获取资源的名称。
		///	</summary>
		[DataMember]
		public string Name { get; set; }
		/// <summary>
		///	获取资源的上级唯一标识。
		/// </summary>
		[DataMember]
		public string SuperId { get; set; }
		/// <summary>
		///	获取资源的显示排序号。
		/// </summary>
		[DataMember]
		public int OrderNo { get; set; }
		/// <summary>
		///	获取或设置资源是否可分配权限。
		/// </summary>
		[DataMember]
		public string Authorizable { get; set; }
	}
}
