/*
 * Session ticket for sign-in with login id, password and organization; its guard name "UPCheck"
 * has no DataMember and comes from the type itself.
 */
using System.Runtime.Serialization;

namespace RENLAVIK.Web.DTO
{
    [DataContract]
    [KnownType(typeof(FormSessionTicket))]
    public class FormSessionTicket : SessionTicket
    {
        [DataMember]
        public string LoginId { get; set; }

        [DataMember]
        public string Password { get; set; }

        [DataMember]
        public string OrgId { get; set; }

        public override string GuardName
        {
            get { return "UPCheck"; }
        }
    }
}
