/*
 * Code-list entry that serializes under two contracts: DataMember uses the property names, and
 * Json.NET uses fixed camelCase names such as "codeName", so a rename changes only the
 * DataContract side.
 */
using System.Runtime.Serialization;

namespace RENLAVIK.Web.DTO
{
    [DataContract(IsReference = true)]
    public class CodeItem
    {
        [DataMember]
        [Newtonsoft.Json.JsonProperty("codeName")]
        public string CodeName { get; set; }

        [DataMember]
        [Newtonsoft.Json.JsonProperty("codeValue")]
        public string CodeValue { get; set; }

        [DataMember]
        [Newtonsoft.Json.JsonProperty("codeOrder")]
        public int CodeOrder { get; set; }

        [DataMember]
        [Newtonsoft.Json.JsonProperty("flag")]
        public string Flag { get; set; }

        [DataMember]
        [Newtonsoft.Json.JsonProperty("remark")]
        public string Remark { get; set; }
    }
}
