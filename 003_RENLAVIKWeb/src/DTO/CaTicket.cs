/*
 * Session ticket for certificate sign-in; it adds a unique id and a password and names its guard
 * "CaCheck".
 */
using System.Runtime.Serialization;

namespace RENLAVIK.Web.DTO
{

    [DataContract]
    [KnownType(typeof(CaTicket))]
    public class CaTicket : SessionTicket
    {
        public override string GuardName
        {
            get { return "CaCheck"; }
        }

        [DataMember]
        public string UniqueId { get; set; }

        [DataMember]
        public string Password { get; set; }
    }
}
