using System;
using System.Runtime.Serialization;

namespace RENLAVIK.InfrastructureData.DTO{
	///	<summary>
	/// 菜单的数据传输类。
	///	</summary>
	[DataContract(IsReference = true)]
	public class MenuDTO {
		/// <summary>
		///	获取菜单的标识。
		/// </summary>
		[DataMember]
		public string MenuId { get; set; }
		/// <summary>
		///	获取菜单的URL路径。
		/// </summary>
		[DataMember]
		public string MenuHref { get; set; }
		/// <summary>
		///	获取菜单的父菜单标识。
		/// </summary>
		[DataMember]
		public string OwnerId { get; set; }
		/// <summary>
		///	获取菜单的名称。
		/// </summary>
		[DataMember]
		public string MenuName { get; set; }
		/// <summary>
		///	获取菜单打开方式。
		/// </summary>
		[DataMember]
		public string Target { get; set; }
		/// <summary>
		///	获取菜单访问权限。
		/// </summary>
		[DataMember]
		public string Right { get; set; }
		/// <summary>
		///	获取菜单的显示排序号。
		/// </summary>
		[DataMember]
		public int OrderBy { get; set; }
		/// <summary>
		///	获取菜单的路径退化值。
		/// </summary>
		[DataMember]
		public string Path { get; set; }
		/// <summary>
		///	获取菜单的层级。
		/// </summary>
		[DataMember]
		public int Level { get; set; }
		/// <summary>
		///	获取菜单的图片路径。
		/// </summary>
		[DataMember]
		public string ImgUrl { get; set; }
		/// <summary>
		/// 获取菜单的菜单类型。
		/// </summary>
		[DataMember]
		public string Type { get; set; }
		/// <summary>
		/// 获取菜单是否显示。
		/// </summary>
		[DataMember]
		public string Visiable { get; set; }
	}
}
