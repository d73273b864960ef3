/*
 * Data contract for the signed-in user's profile: identity, department, organization, region,
 * subordinate unit, account type and role codes. IsReference keeps shared references in the object
 * graph, which PartTimeUser, an array of Account, can create. Menus and WebExtendInfo are not data
 * members, so they never travel with a serialized copy. Menus are fetched from the session on
 * every get, and the extension collection is created on first use. ConvertToNameValues flattens a
 * fixed subset into a lookup.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Runtime.Serialization;
using RENLAVIK.Web.Common;

namespace RENLAVIK.Web.DTO
{
    [DataContract(IsReference = true)]
    public class Account
    {
        /// <summary>
        /// 子用户的数据权限
        /// </summary>
        [DataMember]
        [System.Obsolete("这暂时是无用的属性 2015年8月20日09:08:16 李四")]
        public string ChildAccountRight { get; set; }
        [DataMember]
        public string DeptId { get; set; }
        [DataMember]
        public string DeptName { get; set; }
        [DataMember]
        public string DeptFullName { get; set; }
        [DataMember]
        public string Duty { get; set; }
        [DataMember]
        public string Grade { get; set; }
        [DataMember]
        public string IdentityCard { get; set; }
        [DataMember]
        public string IdentityKey { get; set; }
        [DataMember]
        public bool IsDeptHeader { get; set; }
        [DataMember]
        public string LoginId { get; set; }

        /// <summary>
        /// 主用户账户菜单权限集
        /// </summary>
        public IList<MenuItem> Menus
        {
            get
            {
                // Takes no argument from this object, so the result is the session's current menus
                // whatever account this instance holds, and it is never cached.
                return SessionHelp.GetCurrentAccountMenus();
            }
        }

        [DataMember]
        public string OrgFullName { get; set; }
        [DataMember]
        public string OrgId { get; set; }
        [DataMember]
        public string OrgName { get; set; }

        /// <summary>
        /// 主用户对应的兼职用户
        /// </summary>
        [DataMember]
        [System.Obsolete("这暂时是无用的属性 2015年8月20日09:08:16 李四")]
        public Account[] PartTimeUser { get; set; }

        [DataMember]
        public string RegionCode { get; set; }
        [DataMember]
        public string RegionName { get; set; }
        [DataMember]
        public string RegionProperty { get; set; }

        /// <summary>
        /// 扩展字段
        /// 对于当前登录用户的扩展信息
        /// </summary>
        private NameValueCollection _webExtendCollection;

        public NameValueCollection WebExtendInfo
        {
            // Created on first read, so it is not null even after deserialization, which does not
            // run constructors.
            get { return _webExtendCollection ?? (_webExtendCollection = new NameValueCollection()); }
        }

        [DataMember]
        public string UserAllRight { get; set; }
        [DataMember]
        public string UserId { get; set; }
        [DataMember]
        public string UserName { get; set; }

        [DataMember]
        public string SubordinateOrgId { get; set; }
        /// <summary>
        /// 从属单位名称，跨省的返回名，本省的发返回简称
        /// </summary>
        [DataMember]
        public string SubordinateOrgName { get; set; }

        [DataMember]
        public string SubordinateOrgFullName { get; set; }
        [DataMember]
        public string SubordinateOrgCode { get; set; }
        /// <summary>
        /// 用户类型
        /// </summary>
        [DataMember]
        public string AccountType { get; set; }


        /// <summary>
        /// The login form matches codes with a comma on each side, so stored values need commas at
        /// both ends of every code.
        /// </summary>
        [DataMember]
        public string Roles { get; set; }

        [DataMember]
        public string PersonId { get; set; }

        [DataMember]
        public int OrderNo { get; set; }

        public IDictionary<string, string> ConvertToNameValues()
        {
            // Keys ignore case, so "userid" finds UserId. Values can be null, IsDeptHeader becomes
            // "True" or "False", and Roles, LoginId and the subordinate fields are left out.
            var dic = new Dictionary<string, string>(System.StringComparer.OrdinalIgnoreCase)
                     {
                         {"UserId", UserId},
                         {"UserName", UserName},
                         {"DeptId", DeptId},
                         {"DeptName", DeptName},
                         {"OrgId", OrgId},
                         {"OrgName", OrgName},
                         {"OrgFullName", OrgFullName},
                         {"Grade", Grade},
                         {"IsDeptHeader", IsDeptHeader.ToString()},
                         {"RegionCode", RegionCode},
                         {"RegionName", RegionName},
                         {"RegionProperty", RegionProperty},
                         {"Duty", Duty}
                     };
            return dic;
        }
    }
}
