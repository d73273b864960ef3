// A stand-in for the remote sign-in server that can't be had: the shape of its data file.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using RENLAVIK.Web.DTO;

namespace SignInServer
{
    /// <summary>The stand-in's data: accounts, their users (identities), codes, apps and menus.</summary>
    public class SignInData
    {
        public List<AccountRecord> Accounts { get; set; }
        public List<UserRecord> Users { get; set; }
        /// <summary>Code items by type name, e.g. 系统参数 / 初始密码.</summary>
        public Dictionary<string, List<CodeItem>> Codes { get; set; }
        public List<ApplicationConfigDTO> Applications { get; set; }
        public string MenuVersion { get; set; }
        public List<RENLAVIK.Web.Internal.MenuItem> Menus { get; set; }

        public static SignInData Load(string file)
        {
            return JsonConvert.DeserializeObject<SignInData>(File.ReadAllText(file));
        }
    }

    /// <summary>A login account; its first user is the identity it signs in as.</summary>
    public class AccountRecord
    {
        public string AccountId { get; set; }
        public string LoginId { get; set; }
        public string Password { get; set; }
        public string OrgId { get; set; }
        /// <summary>The certificate id a CaTicket signs in with.</summary>
        public string CertificateId { get; set; }
        public List<string> UserIds { get; set; }
    }

    /// <summary>A user (identity): where it works, its roles and its rights.</summary>
    public class UserRecord
    {
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string PersonId { get; set; }
        public string DeptId { get; set; }
        public string DeptName { get; set; }
        public string DeptFullName { get; set; }
        public string OrgId { get; set; }
        public string OrgName { get; set; }
        public string OrgFullName { get; set; }
        public string Duty { get; set; }
        public string Grade { get; set; }
        public bool IsDeptHeader { get; set; }
        public string RegionCode { get; set; }
        public string RegionName { get; set; }
        public int OrderNo { get; set; }
        public List<int> Roles { get; set; }
        /// <summary>Right (type + id, e.g. "M701") to what is allowed, one letter each (e.g. "VE").</summary>
        public Dictionary<string, string> Rights { get; set; }
    }
}
