/*
 * Result of a login call that carries the account, session and organization ids; IsLoginFail has
 * no DataMember, so it is not serialized and is computed from Result on each read.
 */
using System.Runtime.Serialization;
using RENLAVIK.Web.Enums;

namespace RENLAVIK.Web.DTO
{
    [DataContract]
    public class AccountTicket
    {
        [DataMember]
        public string AccountId { get; set; }

        public bool IsLoginFail
        {
            // Only LoginResult.False counts as failure; any other result reads as not failed.
            get { return Result == LoginResult.False; }
        }

        [DataMember]
        public LoginResult Result { get; set; }

        [DataMember]
        public string Message { get; set; }

        [DataMember]
        public string SessionId { get; set; }

        [DataMember]
        public string LoginId { get; set; }

        [DataMember]
        public string OrgId { get; set; }

        //联通签章组件-中间件临时用的字段
        [DataMember]
        public string CurrentUserId { get; set; }
    }
}
