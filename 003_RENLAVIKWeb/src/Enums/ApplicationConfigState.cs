using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace RENLAVIK.Web.Enums
{
    /// <summary>
    /// 应用状态
    /// </summary>
    [JsonConverter(typeof(StringEnumConverter))]
    public enum ApplicationConfigState
    {
        /// <summary>
        /// 可用
        /// </summary>
        Enabled,
        /// <summary>
        /// 不可用
        /// </summary>
        Disabled,
    }
}
