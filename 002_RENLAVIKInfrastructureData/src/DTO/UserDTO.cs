using System;
using System.Runtime.Serialization;
using RENLAVIK.InfrastructureData.Enums;

namespace RENLAVIK.InfrastructureData.DTO
{
	/// <summary>
	/// 用户信息
	/// </summary>
	[DataContract(IsReference = true)]
	public class UserDTO
	{
		/// <summary>
		/// Account key for this record; PersonId and AccountId are carried as separate members.
		/// </summary>
		[DataMember]
		public string Id { get; set; }

		/// <summary>
		/// 所属机构 ID
		/// </summary>
		[DataMember]
		public string OrganiseId { get; set; }

		/// <summary>
		/// 所属机构名称 
		/// </summary>
		[DataMember]
		public string OrganiseName { get; set; }

		/// <summary>
		/// 所属机构性质
		/// </summary>
		[DataMember]
		public string OrganiseNature { get; set; }

		/// <summary>
		/// 所属机构简称 
		/// </summary>
		[DataMember]
		public string OrganiseAbbr { get; set; }

		/// <summary>
		/// 所属机构级别
		/// </summary>
		[DataMember]
		public string OrganiseGrade { get; set; }

		/// <summary>
		/// 所属机构代码
		/// </summary>
		[DataMember]
		public string OrganiseCode { get; set; }

		/// <summary>
		/// Not a DataMember, so a receiver rebuilds it from OrganiseAbbr and it is null whenever
		/// that is null.
		/// </summary>
		public string OrganiseText => OrganiseAbbr;

		/// <summary>
		///  所属区划名称 
		/// </summary>
		[DataMember]
		public string RegionName { get; set; }
		/// <summary>
		/// Region members are copied as flat strings alongside the organisation, with no link back
		/// to a district record.
		/// </summary>
		[DataMember]
		public string RegionCode { get; set; }
		[DataMember]
		public string RegionAbbr { get; set; }
		[DataMember]
		public string RegionProperty { get; set; }
		[DataMember]
		public string RegionGrade { get; set; }
		/// <summary>
		/// 上级机构Id
		/// </summary>
		[DataMember]
		public string SubordinateOrganiseId { get; set; }
		/// <summary>
		/// 上级机构简称
		/// </summary>
		[DataMember]
		public string SubordinateOrganiseAbbr { get; set; }
		/// <summary>
		/// 上级机构名称
		/// </summary>
		[DataMember]
		public string SubordinateOrganiseName { get; set; }
		/// <summary>
		/// 上级机构代码
		/// </summary>
		[DataMember]
		public string SubordinateOrganiseCode { get; set; }
		/// <summary>
		/// Not serialized; it mirrors SubordinateOrganiseAbbr and is null when that is null.
		/// </summary>
		public string SubordinateOrganiseText => SubordinateOrganiseAbbr;
		/// <summary>
		/// 所属部门 ID
		/// </summary>
		[DataMember]
		public string DepartmentId { get; set; }

		/// <summary>
		/// 所属部门名称 
		/// </summary>
		[DataMember]
		public string DepartmentName { get; set; }

		/// <summary>
		/// 所属部门简称 
		/// </summary>
		[DataMember]
		public string DepartmentAbbr { get; set; }
		/// <summary>
		/// Falls back to the full name when the abbreviation is null or empty, e.g. Abbr "" with
		/// Name "Finance" yields "Finance"; both empty gives the empty name.
		/// </summary>
		public string DepartmentText => string.IsNullOrEmpty(DepartmentAbbr) ? DepartmentName : DepartmentAbbr;

		/// <summary>
		/// 职务名称
		/// </summary>
		[DataMember]
		public string Duty { get; set; }

		/// <summary>
		/// 职务总类
		/// </summary>
		[DataMember]
		public string DutyType { get; set; }

		/// <summary>
		/// 职务排序
		/// </summary>
		[DataMember]
		public int DutyOrderNo { get; set; }
		/// <summary>
		/// 是否默认职务
		/// </summary>
		[DataMember]
		public bool DefaultDuty { get; set; }

		/// <summary>
		/// 职位
		/// </summary>
		[DataMember]
		public string Title { get; set; }

		/// <summary>
		/// 账号状态
		/// </summary>
		[DataMember]
		public ModelStateEnum Status { get; set; }

		/// <summary>
		/// 排序
		/// </summary>
		[DataMember]
		public int OrderNo { get; set; }

		/// <summary>
		/// 人员 ID
		/// </summary>
		[DataMember]
		public string PersonId { get; set; }

		/// <summary>
		/// 名称/姓名
		/// </summary>
		[DataMember]
		public string PersonName { get; set; }

		/// <summary>
		/// 编码/警号
		/// </summary>
		[DataMember]
		public string PersonCode { get; set; }

		/// <summary>
		/// 男\女
		/// </summary>
		[DataMember]
		public string Sex { get; set; }


		/// <summary>
		/// 身份证号码
		/// </summary>
		[DataMember]
		public string Idcd { get; set; }

		/// <summary>
		/// 办公电话
		/// </summary>
		[DataMember]
		public string Tel { get; set; }

		/// <summary>
		/// 房间号
		/// </summary>
		[DataMember]
		public string Room { get; set; }

		/// <summary>
		/// 地址（家庭地址）
		/// </summary>
		[DataMember]
		public string Addr { get; set; }

		/// <summary>
		/// 邮政编码（家庭）
		/// </summary>
		[DataMember]
		public string PostCode { get; set; }

		/// <summary>
		/// 电子邮箱
		/// </summary>
		[DataMember]
		public string Email { get; set; }

		/// <summary>
		/// 上级领导（指导人员）
		/// </summary>
		[DataMember]
		public string SuperId { get; set; }

		/// <summary>
		/// 手机
		/// </summary>
		[DataMember]
		public string Mobile { get; set; }

		/// <summary>
		/// 宅电
		/// </summary>
		[DataMember]
		public string HouseTel { get; set; }

		/// <summary>
		/// QQ 号
		/// </summary>
		[DataMember]
		public string Qq { get; set; }

		/// <summary>
		/// 个人身份码
		/// </summary>
		[DataMember]
		public string IdentityKey { get; set; }

		/// <summary>
		/// IP 地址（固定）
		/// </summary>
		[DataMember]
		public string Ip { get; set; }

		/// <summary>
		/// IP 地址（系统）
		/// </summary>
		[DataMember]
		public string Ip2 { get; set; }

		/// <summary>
		/// 移动终端设备 ID
		/// </summary>
		[DataMember]
		public string Oicq { get; set; }

		/// <summary>
		/// 职务级别
		/// </summary>
		[DataMember]
		public string DutyRank { get; set; }

		/// <summary>
		/// 入职时间
		/// </summary>
		[DataMember]
		public DateTime? EntryTime { get; set; }
		/// <summary>
		/// 头像
		/// </summary>
		[DataMember]
		public string HeadImg { get; set; }

		/// <summary>
		/// Serialized last, after the personal and device fields, with no documented meaning beyond
		/// the account link.
		/// </summary>
		[DataMember]
		public string AccountId { get; set; }
	}
}
