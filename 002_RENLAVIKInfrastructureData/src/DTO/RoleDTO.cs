using System.Runtime.Serialization;

namespace RENLAVIK.InfrastructureData.DTO
{
	/// <summary>
	/// 角色DTO
	/// </summary>
	[DataContract(IsReference = true)]
	public class RoleDTO
	{
		/// <summary>
		/// Role key; the remaining members are carried as plain strings and an int, with no
		/// validation here.
		/// </summary>
		[DataMember] public string Id { get; set; }
		[DataMember] public string RoleName { get; set; }
		[DataMember] public int OrderNo { get; set; }
		/// <summary> 所属机构Id </summary>
		[DataMember] public string OrganiseId { get; set; }
	   
		/// <summary> 所属机构名称 </summary>
		[DataMember] public string OrganiseName { get; set; }
	  
		/// <summary> 所属机构简称 </summary>
		[DataMember] public string OrganiseAbbr { get; set; }

		/// <summary>
		/// 所属机构级别
		/// </summary>
		[DataMember] public string OrganiseGrade { get; set; }

		/// <summary>
		/// Refers to a role type by id only; the role type name is not carried.
		/// </summary>
		[DataMember] public string RoleTypeId { get; set; }
		[DataMember] public string Remark { get; set; }
	}
}
