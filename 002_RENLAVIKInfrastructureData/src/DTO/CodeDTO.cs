/*
 * Holds one code-table entry (name, value, order, flag, remark) shaped for two serializers at
 * once. DataMember keeps the PascalCase property names for the DataContractSerializer, while
 * JsonProperty gives Json.NET camelCase keys such as codeName and codeOrder. Renaming a
 * JsonProperty changes the JSON that clients receive.
 */
using System.Runtime.Serialization;
using RENLAVIK.InfrastructureData.Entity;
using Newtonsoft.Json;

namespace RENLAVIK.InfrastructureData.DTO {
    /// <summary>
    /// 代码DTO
    /// </summary>
    [DataContract(IsReference = true)]
    public class CodeDTO {
        /// <summary>
        /// 获取或设置代码名
        /// </summary>
        [DataMember]
        [JsonProperty("codeName")]
        public string CodeName {
            get;
            set;
        }
        /// <summary>
        /// 获取或设置代码值
        /// </summary>
        [DataMember]
        [JsonProperty("codeValue")]
        public string CodeValue {
            get;
            set;
        }
        /// <summary>
        /// 获取或设置代码排序号
        /// </summary>
        [JsonProperty("codeOrder")]
        [DataMember]
        public int CodeOrder {
            // A plain int, so an entry whose order was never set serializes as 0.
            get;
            set;
        }
        /// <summary>
        /// 获取或设置标志
        /// </summary>
        [DataMember]
        [JsonProperty("flag")]
        public string Flag {
            get;
            set;
        }
        /// <summary>
        /// 获取或设置备注
        /// </summary>
        [DataMember]
        [JsonProperty("remark")]
        public string Remark {
            get;
            set;
        }
    }
}
