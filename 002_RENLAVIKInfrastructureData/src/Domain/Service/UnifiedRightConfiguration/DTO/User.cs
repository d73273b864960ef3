/*
 * A User data contract, a resource owner that carries its id, login name, organisation name and
 * department name as serialized members. IsReference on the contract makes the serializer preserve
 * shared object references. The owner's Name is taken from UserName, and its OwnerType is the
 * fixed "USER".
 */
using System.Runtime.Serialization;
using RENLAVIK.InfrastructureData.Entity;

namespace RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO
{
    /// <summary>
    /// 用户
    /// </summary>
    [DataContract(IsReference = true)]
    public class User : ResourceOwnerBase
    {
        /// <summary>
        /// 用户Id
        /// </summary>
        [DataMember]
        public string Id
        {
            get;
            set;
        }
        /// <summary>
        /// 登录名
        /// </summary>
        [DataMember]
        public string UserName
        {
            get;
            set;
        }
        /// <summary>
        /// 机构名称
        /// </summary>
        [DataMember]
        public string OrganiseName
        {
            get;
            set;
        }
        /// <summary>
        /// 部门名称
        /// </summary>
        [DataMember]
        public string DepartmentName
        {
            get;
            set;
        }

        /// <summary>
        /// Name has no setter and no DataMember attribute here; it always reflects the current
        /// UserName.
        /// </summary>
        public override string Name
        {
            get
            {
                return UserName;
            }
        }

        /// <summary>
        /// The constant "USER" is the type tag this class reports as a resource owner.
        /// </summary>
        public override string OwnerType
        {
            get { return "USER"; }
        }
    }
}
