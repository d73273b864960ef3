/*
 * Serializable summary of a user with name, duty, department, organization and order number;
 * unlike Account, it carries no role codes or session-bound data.
 */
using System.Runtime.Serialization;

namespace RENLAVIK.Web.DTO
{
    [DataContract]
    public class UserIdentity
    {
        [DataMember]
        public int OrderNo { get; set; }

        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string Duty { get; set; }

        [DataMember]
        public string UserId { get; set; }

        [DataMember]
        public string DeptName { get; set; }

        [DataMember]
        public string OrgFullName { get; set; }
    }
}
