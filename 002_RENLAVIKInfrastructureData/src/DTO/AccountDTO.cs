using System.Runtime.Serialization;

using RENLAVIK.InfrastructureData.Enums;

namespace RENLAVIK.InfrastructureData.DTO
{
	#region 用户账户的基本信息资源
	/// <summary>
	///	Account资源。
	/// </summary>
	[DataContract(IsReference = true)]
	public class AccountDTO : IModelState {
		/// <summary>
		///	获取用户的登陆账号。
		/// </summary>
		[DataMember]
		public string LoginId { get; internal set; }
		/// <summary>
		///	获取账户标识。
		/// </summary>
		[DataMember]
		public string AccountId { get; internal set; }
		/// <summary>
		///	获取密码。
		/// </summary>
		[DataMember]
		public string Password { get; internal set; }
		/// <summary>
		///	获取是否需要改动密码。
		/// </summary>
		[DataMember]
		public bool NeedChangePassowrd { get; set; }
		/// <summary>
		///	获取是否具有可用操作。
		/// </summary>
		[DataMember]
		public bool HasAvaliableMap { get; set; }
		/// <summary>
		///	获取或设置账户的类型。
		/// </summary>
		[DataMember]
		public Domain.Service.SystemManager.Interface.AccountType AccountType { get; set; }
		/// <summary>
		///	获取或设置账户在行政区域的代码。
		/// </summary>
		[DataMember]
		public string DistrictCode { get; set; }
		/// <summary>
		/// 获取或设置模型对象状态。
		/// </summary>
		[DataMember]
		public ModelStateEnum Status { get; set; }
	}
	#endregion
}
