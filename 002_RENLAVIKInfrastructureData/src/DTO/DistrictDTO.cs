using System.Runtime.Serialization;

namespace RENLAVIK.InfrastructureData.DTO{
	///	<summary>
	/// 行政区数据传输类。
	///	</summary>
	[DataContract(IsReference = true)]
	public class DistrictDTO {
		/// <summary>
		///	获取行政区域Id。
		/// </summary>
		[DataMember]
		public string Id { get; set; }
		/// <summary>
		///	获取行政区域编号。
		/// </summary>
		[DataMember]
		public string Code { get; set; }
		///	<summary>
		///	获取行政区域名称。
		///	</summary>
		[DataMember]
		public string Name { get; set; }
		///	<summary>
		///	获取且设置行政区域的上级行政区域。
		///	</summary>
		[DataMember]
		public string SuperId { get; set; }
		/// <summary>
		///	获取行政区域的上级行政区域名称。
		/// </summary>
		[DataMember]
		public string SuperName { get; set; }
		/// <summary>
		///	获取行政区域的上级行政区域编号。
		/// </summary>
		[DataMember]
		public string SuperCode { get; set; }
		/// <summary>
		///	获取行政区域的上级行政区域层级。
		/// </summary>
		[DataMember]
		public string SuperGrade { get; set; }
		/// <summary>
		///	获取行政区域的上级行政区域属性。
		/// </summary>
		[DataMember]
		public string SuperProperty { get; set; }
		/// <summary>
		///	获取行政区域的上级行政区域简称。
		/// </summary>
		[DataMember]
		public string SuperAbbr { get; set; }
		///	<summary>
		///	获取行政区域显示排序号。
		///	</summary>
		[DataMember]
		public int OrderNo { get; set; }
		/// <summary>
		///	获取当前行政区域的层级。
		/// </summary>
		[DataMember]
		public string Grade { get; set; }
		///	<summary>
		///	获取行政区域的属性。
		///	</summary>
		[DataMember]
		public string Property { get; set; }
		/// <summary>
		///	获取行政区域的简称。
		/// </summary>
		[DataMember]
		public string Abbr { get; set; }
		/// <summary>
		///	获取或设置是否海洋性城市(true:是海洋性城市；false:否。如果为null则不具有海洋性城市特征)。
		/// </summary>
		[DataMember]
		public string Oceanic { get; set; }
	}
}
