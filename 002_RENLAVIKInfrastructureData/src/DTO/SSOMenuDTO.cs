using System.Runtime.Serialization;

namespace RENLAVIK.InfrastructureData.DTO{
	///	<summary>
	/// 单点登录菜单数据传输类。
	///	</summary>
	[DataContract(IsReference = true)]
	public class SSOMenuDTO {
		///	<summary>
		/// 获取菜单的图片链接。
		///	</summary>
		[DataMember]
		public string ImgUrl { get; set; }
		/// <summary>
		///	获取菜单的层级。
		/// </summary>
		[DataMember]
		public int Level { get; set; }
		/// <summary>
		///	获取菜单的链接。
		/// </summary>
		[DataMember]
		public string MenuHref { get; set; }
		/// <summary>
		///	获取菜单的唯一标识。
		/// </summary>
		[DataMember]
		public long MenuId { get; set; }
		/// <summary>
		///	获取菜单的名称。
		/// </summary>
		[DataMember]
		public string MenuName { get; set; }
		/// <summary>
		///	获取菜单的排序号。
		/// </summary>
		[DataMember]
		public int OrderBy { get; set; }
		/// <summary>
		///	获取菜单的父级唯一标识。
		/// </summary>
		[DataMember]
		public long? OwnerId { get; set; }
		/// <summary>
		///	获取菜单的路径。
		/// </summary>
		[DataMember]
		public string Path { get; set; }
		/// <summary>
		///	获取菜单的权限。
		/// </summary>
		[DataMember]
		public string Right { get; set; }
		/// <summary>
		///	获取菜单的打开方式。
		/// </summary>
		[DataMember]
		public string Target { get; set; }
		/// <summary>
		///	获取菜单的类型。
		/// </summary>
		[DataMember]
		public string Type { get; set; }
		/// <summary>
		///	获取菜单是否可见。
		/// </summary>
		[DataMember]
		public string Visiable { get; set; }
	}
}
