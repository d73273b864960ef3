using System;
using System.Runtime.Serialization;

namespace RENLAVIK.InfrastructureData.DTO{
	/// <summary>
	/// 节日数据传输类。
	/// </summary>
	[DataContract]
	public class HolidayDTO {
		/// <summary>
		///	获取节日日期。
		/// </summary>
		[DataMember]
		public DateTime Date { get; set; }
		/// <summary>
		///	获取节日名称。
		/// </summary>
		[DataMember]
		public string Name { get; set; }
	}
}
