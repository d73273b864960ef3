// A stand-in for the remote sign-in server that can't be had: each operation the web library's
// WCF clients call, done on the stand-in's data file. Tickets live in memory under their session
// id until logout.
using System;
using System.Collections.Generic;
using System.Linq;
using System.ServiceModel;
using RENLAVIK.Web;
using RENLAVIK.Web.Common;
using RENLAVIK.Web.DTO;
using RENLAVIK.Web.Enums;

namespace SignInServer
{
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple, IncludeExceptionDetailInFaults = true)]
    public class SignInService : IAuthenticationService, IAuthorityService, IConfigService, ISSOMenuCacheService
    {
        private readonly SignInData _data;
        private readonly Dictionary<string, AccountTicket> _tickets = new Dictionary<string, AccountTicket>();

        public SignInService(SignInData data)
        {
            _data = data;
        }

        #region authentication

        /// <summary>
        /// Checks a login id and password (FormSessionTicket) or a certificate id and password
        /// (CaTicket). On success the ticket is kept under the session id; an account still on the
        /// initial password gets NeedChangePassword.
        /// </summary>
        public AccountTicket Login(SessionTicket ticket)
        {
            AccountRecord account;
            string password;
            var form = ticket as FormSessionTicket;
            var ca = ticket as CaTicket;
            if (form != null)
            {
                account = _data.Accounts.FirstOrDefault(a => string.Equals(a.LoginId, form.LoginId, StringComparison.OrdinalIgnoreCase));
                password = form.Password;
                if (account != null && !string.IsNullOrEmpty(form.OrgId) && account.OrgId != form.OrgId)
                    return Failed(ticket, "账号不属于该单位");
            }
            else if (ca != null)
            {
                account = _data.Accounts.FirstOrDefault(a => a.CertificateId != null && a.CertificateId == ca.UniqueId);
                password = ca.Password;
            }
            else
                return Failed(ticket, "不支持的登录凭据");
            if (account == null)
                return Failed(ticket, "账号不存在");
            if (account.Password != password)
                return Failed(ticket, "密码错误");

            var initial = GetCodeItem("系统参数", "初始密码");
            var result = new AccountTicket
            {
                AccountId = account.AccountId,
                LoginId = account.LoginId,
                OrgId = account.OrgId,
                SessionId = ticket.SessionId,
                CurrentUserId = account.UserIds.First(),
                Result = initial != null && initial.CodeValue == password ? LoginResult.NeedChangePassword : LoginResult.Succ
            };
            lock (_tickets)
                _tickets[ticket.SessionId] = result;
            return result;
        }

        private static AccountTicket Failed(SessionTicket ticket, string message)
        {
            return new AccountTicket { Result = LoginResult.False, Message = message, SessionId = ticket.SessionId };
        }

        public bool Logout(string sessionId)
        {
            lock (_tickets)
                return _tickets.Remove(sessionId);
        }

        public AccountTicket GetAccountTicket(string sessionId)
        {
            AccountTicket ticket;
            lock (_tickets)
                return _tickets.TryGetValue(sessionId, out ticket) ? ticket : null;
        }

        public string GetUserId(string sessionId)
        {
            var ticket = GetAccountTicket(sessionId);
            return ticket == null ? null : ticket.CurrentUserId;
        }

        public bool HasLogin(string loginId, string orgId)
        {
            lock (_tickets)
                return _tickets.Values.Any(t => t.LoginId == loginId && (string.IsNullOrEmpty(orgId) || t.OrgId == orgId));
        }

        /// <summary>The session acts as another user of its account from now on.</summary>
        public void SwitchUser(string sessionId, string userId)
        {
            var ticket = GetAccountTicket(sessionId);
            if (ticket == null)
                throw new FaultException("会话未登录: " + sessionId);
            if (!FindAccount(ticket.AccountId).UserIds.Contains(userId))
                throw new FaultException("账号没有该用户身份: " + userId);
            ticket.CurrentUserId = userId;
        }

        #endregion

        #region authority

        /// <summary>The account acting as the user (its first user when none is given); null if unknown.</summary>
        public Account GetAccount(string accountId, string userId = null)
        {
            var account = FindAccount(accountId);
            if (account == null || (userId != null && !account.UserIds.Contains(userId)))
                return null;
            var user = FindUser(userId ?? account.UserIds.First());
            return new Account
            {
                LoginId = account.LoginId,
                UserId = user.UserId,
                UserName = user.UserName,
                PersonId = user.PersonId,
                DeptId = user.DeptId,
                DeptName = user.DeptName,
                DeptFullName = user.DeptFullName,
                OrgId = user.OrgId,
                OrgName = user.OrgName,
                OrgFullName = user.OrgFullName,
                Duty = user.Duty,
                Grade = user.Grade,
                IsDeptHeader = user.IsDeptHeader,
                RegionCode = user.RegionCode,
                RegionName = user.RegionName,
                OrderNo = user.OrderNo,
                Roles = "," + string.Join(",", user.Roles) + ",",
                UserAllRight = "," + string.Join(",", user.Rights.SelectMany(r => r.Value.Select(what => r.Key + what))) + ","
            };
        }

        public Account GetAccountByLoginId(string loginId)
        {
            var account = _data.Accounts.FirstOrDefault(a => string.Equals(a.LoginId, loginId, StringComparison.OrdinalIgnoreCase));
            return account == null ? null : GetAccount(account.AccountId);
        }

        public IList<UserIdentity> GetUserIdentities(string accountId)
        {
            var account = FindAccount(accountId);
            if (account == null)
                return new List<UserIdentity>();
            return account.UserIds.Select(FindUser).Select(u => new UserIdentity
            {
                UserId = u.UserId,
                UserName = u.UserName,
                Duty = u.Duty,
                DeptName = u.DeptName,
                OrgFullName = u.OrgFullName,
                OrderNo = u.OrderNo
            }).ToList();
        }

        public IDictionary<string, string> GetUserRights(string userId)
        {
            var user = FindUser(userId);
            return user == null ? new Dictionary<string, string>() : new Dictionary<string, string>(user.Rights);
        }

        /// <summary>The menus the user may view or edit, and those that need no right.</summary>
        public IList<MenuItem> GetUserHasRightMenus(string userId)
        {
            var user = FindUser(userId);
            return _data.Menus
                .Where(m => m.Right == "N" || (user != null && user.Rights.Any(r => r.Key == "M" + m.MenuId && (r.Value.Contains("V") || r.Value.Contains("E")))))
                .Select(m => m.ToMenuDTO()).ToList();
        }

        private AccountRecord FindAccount(string accountId)
        {
            return _data.Accounts.FirstOrDefault(a => a.AccountId == accountId);
        }

        private UserRecord FindUser(string userId)
        {
            return _data.Users.FirstOrDefault(u => u.UserId == userId);
        }

        #endregion

        #region config

        public CodeItem GetCodeItem(string typeName, string codeName)
        {
            return GetCodeItems(typeName).FirstOrDefault(c => c.CodeName == codeName);
        }

        public CodeItem GetCodeItemOrDefault(string typeName, string codeName, CodeItem defaultCodeItem)
        {
            if (typeName == null) throw new ArgumentNullException("typeName");
            if (codeName == null) throw new ArgumentNullException("codeName");
            return GetCodeItem(typeName, codeName) ?? defaultCodeItem;
        }

        public IEnumerable<CodeItem> GetCodeItems(string typeName)
        {
            List<CodeItem> items;
            return _data.Codes.TryGetValue(typeName, out items) ? items.OrderBy(c => c.CodeOrder).ToList() : new List<CodeItem>();
        }

        public IEnumerable<ApplicationConfigDTO> GetApplicationConfigs()
        {
            return _data.Applications.ToList();
        }

        public ApplicationConfigDTO GetApplicationConfig(string appCode)
        {
            return _data.Applications.FirstOrDefault(a => string.Equals(a.AppCode, appCode, StringComparison.OrdinalIgnoreCase));
        }

        #endregion

        #region SSO menus

        public MenuCacheRefDTO GetSSOMenuCacheKey()
        {
            return new MenuCacheRefDTO { Key = "SSOMenus", Version = _data.MenuVersion };
        }

        public IList<RENLAVIK.Web.Internal.MenuItem> GetAllMenus()
        {
            return _data.Menus.ToList();
        }

        #endregion
    }
}
