using System.Runtime.Serialization;

namespace RENLAVIK.InfrastructureData.DTO{
	/// <summary>
	/// Phrase data transfer type. IsReference keeps object identity when the same instance appears
	/// more than once in a graph.
	/// </summary>
	[DataContract(IsReference = true)]
	public class PhraseInfoDTO {
		/// <summary>
		///	获取常用语唯一标识。
		/// </summary>
		[DataMember]
		public string Id { get; set; }
		/// <summary>
		///	获取常用语使用者的唯一标识。
		/// </summary>
		[DataMember]
		public string UserId { get; set; }
		/// <summary>
		///	获取常用语的内容。
		/// </summary>
		[DataMember]
		public string Content { get; set; }
		/// <summary>
		///	获取或设置常用语的显示排序号。
		/// </summary>
		[DataMember]
		public int OrderNo { get; set; }
		/// <summary>
		///	获取常用语的类型。
		/// </summary>
		[DataMember]
		public Enums.PhraseInfoType PhraseInfoType { get; set; }
	}
}
