/*
 * Pairs a menu cache key with a version string under the same explicit contract namespace as
 * ApplicationConfigDTO.
 */
using System.Runtime.Serialization;

namespace RENLAVIK.Web.DTO
{
    [DataContract(IsReference = true, Namespace = "http://schemas.datacontract.org/2004/07/TAP.Interface.DTO.InfrastructureData")]
    public class MenuCacheRefDTO
    {
        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string Version { get; set; }
    }
}
