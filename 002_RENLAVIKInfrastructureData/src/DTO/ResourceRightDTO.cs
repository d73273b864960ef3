using System.Runtime.Serialization;

namespace RENLAVIK.InfrastructureData.DTO
{
	/// <summary>
	/// 资源权限DTO
	/// </summary>
	[DataContract(IsReference = true)]
	public class ResourceRightDTO
	{
		/// <summary> 资源主键 </summary>
		[DataMember] public string Id { get; set; }
		/// <summary> 主体Id </summary>
		[DataMember] public string HostId { get; set; }
		/// <summary> 主体类型 </summary>
		[DataMember] public string HostType { get; set; }
		/// <summary> 资源类型 </summary>
		[DataMember] public string ResourceIdType { get; set; }
		/// <summary> 资源Id </summary>
		[DataMember] public string ResourceIdValue { get; set; }
		/// <summary> 资源权限 </summary>
		[DataMember] public string Purview { get; set; }
	}
}
