/*
 * Base ticket with client and server addresses, raw URL and session id; the KnownType list lets
 * the serializer accept both subclasses wherever this type is declared.
 */
using System.Runtime.Serialization;

namespace RENLAVIK.Web.DTO
{
    [DataContract]
    [KnownType(typeof(FormSessionTicket))]
    [KnownType(typeof(CaTicket))]
    [KnownType(typeof(SessionTicket))]
    public class SessionTicket
    {
        [DataMember]
        public virtual string ClientIp { get; set; }

        [DataMember]
        public string ServerIp { get; set; }

        [DataMember]
        public virtual string RawUrl { get; set; }

        /// <summary>
        /// SessionId
        /// </summary>
        [DataMember]
        public virtual string SessionId { get; set; }

        /// <summary>
        /// Has no DataMember and a private setter, so a base ticket reads null, while each subclass
        /// returns its own fixed name.
        /// </summary>
        public virtual string GuardName { get; private set; }
    }
}
