using RENLAVIK.InfrastructureData.Enums;
using Newtonsoft.Json;

namespace RENLAVIK.InfrastructureData.DTO {
	/// <summary>
	///	ComponentInfo数据传输类。
	/// </summary>
	public class ComponentInfoDTO {
		#region public method
		/// <summary>
		///	获取或设置ComponentInfo的唯一标识。
		/// </summary>
		[JsonProperty("id")]
		public string Id { get; set; }
		/// <summary>
		///	获取或设置组件的名称。
		/// </summary>
		[JsonProperty("componentName")]
		public string ComponentName { get; set; }
		/// <summary>
		/// 获取或设置组件使用用途。
		/// </summary>
		[JsonProperty("componentUse")]
		public ComponentUse ComponentUse { get; set; }
		/// <summary>
		/// 获取或设置组件类型。
		/// </summary>
		[JsonProperty("componentType")]
		public ComponentType ComponentType { get; set; }
		/// <summary>
		/// 获取或设置组件路径。
		/// </summary>
		[JsonProperty("location")]
		public string Location { get; set; }
		/// <summary>
		/// 获取或设置组件访问级别。
		/// </summary>
		[JsonProperty("accessLevel")]
		public AccessLevel AccessLevel { get; set; }
		/// <summary>
		/// 获取或设置组件描述。
		/// </summary>
		[JsonProperty("remark")]
		public string Remark { get; set; }
		/// <summary>
		/// 获取或设置组件配置。
		/// </summary>
		[JsonProperty("config")]
		public string Config { get; set; }
        /// <summary>
        /// 获取或设置应用编码。
        /// </summary>
        [JsonProperty("appCode")]
        public string AppCode { get; set; }
        /// <summary>
        /// 获取或设置应用名称。
        /// </summary>
        [JsonProperty("appName")]
        public string AppName { get; set; }
        #endregion public method
    }
}
