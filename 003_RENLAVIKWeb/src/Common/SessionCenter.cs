/*
 * Keeps per-session account state for the web site. SignIn passes a session ticket to the security
 * service, which records the login. Later calls find the account ticket by session id and cache
 * the account in the shared cache under "SessionUser:{sessionId}". That entry is removed on
 * logout, on a user switch, and when no account can be resolved. Menus for a session are filtered
 * from the full single sign-on menu list by the account's right codes and given a menuId query
 * parameter. Methods that need a logged-in session either return empty results or throw when no
 * ticket exists.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Web.Security;
using TAP.Utility.Exceptions;
using TAP.Utility.Logger;
using RENLAVIK.Web.Common.Utils.Cache;
using RENLAVIK.Web.DTO;
using RENLAVIK.Web.Impl;
using Account = RENLAVIK.Web.DTO.Account;

namespace RENLAVIK.Web.Common
{
    public class SessionCenter : ISessionCenter
    {
        #region 菜单缓存（为了提高效率存在本地缓存）
        #region 构造函数

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionCenter" /> class.
        /// </summary>
        public SessionCenter()
            : this(new SecurityService(), CacheProviderFactory.GetProvider(), CacheProviderFactory.GetLocalProvider())
        {
        }

        /// <summary>
        /// With a 20-minute forms timeout, for example, a cached account expires after 25 minutes
        /// without access, outliving the forms ticket by five minutes.
        /// </summary>
        private static readonly TimeSpan SlidingExpiration = FormsAuthentication.Timeout + new TimeSpan(0, 5, 0);
        private readonly ISecurityService _accountHelp;
        private readonly ICacheProvider _cacheProvider;
        /// <summary>
        /// Created for every instance and not replaceable through any constructor.
        /// </summary>
        private readonly ISSOMenuCacheService _ssoMenuCacheService = new SSOMenuCacheServiceWcf();
        private readonly ICacheProvider _localCacheProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="SessionCenter"/> class.
        /// </summary>
        /// <param name="accountHelp">The account help.</param>
        public SessionCenter(ISecurityService accountHelp)
            : this(accountHelp, CacheProviderFactory.GetProvider(), CacheProviderFactory.GetLocalProvider())
        {
        }
        /// <summary>
        /// The other constructors delegate here; the cache providers come from CacheProviderFactory
        /// unless they are passed in.
        /// </summary>
        public SessionCenter(ISecurityService accountHelp, ICacheProvider cacheProvider, ICacheProvider localCacheProvider)
        {
            _accountHelp = accountHelp;
            _cacheProvider = cacheProvider;
            _localCacheProvider = localCacheProvider;
        }

        /// <summary>
        /// Each read builds a new instance with a new SecurityService, so nothing is shared between
        /// the instances it returns.
        /// </summary>
        public static ISessionCenter Default
        {
            get { return new SessionCenter(); }
        }
        #endregion

        #endregion

        #region 账号信息

        /// <summary>
        /// 获取当前 会话Id对应登录用户 的账户详细信息
        /// </summary>
        /// <param name="sessionId">会话id.</param>
        /// <returns></returns>
        public Account GetAccount(string sessionId)
        {
            //1.通过sessionId获取账户信息
            var ticket = _accountHelp.GetAccountTicket(sessionId);
            if (ticket != null)
            {
                var account = GetAccountByTicket(ticket);
                if (account == null)
                {
                    // The ticket exists but no account was found, so the session's cache entry is
                    // dropped.
                    ClearCurrentAccountCache(sessionId);
                    LoggerManager.Debug(string.Format("{0}尚未登录过", sessionId));
                }
                return account;
            }
            // Without a ticket, the cache is not touched.
            return null;
        }
        private Account GetAccountByTicket(AccountTicket at)
        {
            // The key holds only the session id, while the loader uses both AccountId and
            // CurrentUserId. After a user switch the entry must therefore be removed, so that the
            // next read reloads the account for the new user.
            return _cacheProvider.GetValueOrDefault(GetRemoteCacheAccountKey(at.SessionId), () =>
                _accountHelp.GetAccount(at.AccountId, at.CurrentUserId), new CachePolicy
                {
                    SlidingExpiration = SlidingExpiration
                });
        }
        /// <summary>
        /// 获取缓存中账户信息
        /// </summary>
        /// <param name="sessionid"></param>
        /// <returns></returns>
        private static string GetRemoteCacheAccountKey(string sessionid)
        {
            // Session "abc" gives the key "SessionUser:abc".
            return string.Format("SessionUser:{0}", sessionid);
        }
        private void ClearCurrentAccountCache(string sessionId)
        {
            _cacheProvider.RemoveKey(GetRemoteCacheAccountKey(sessionId));
        }

        /// <summary>
        /// The account of a login id, as the authority service knows it; null when there is none.
        /// </summary>
        public static Account GetLoginedAccountByLoginId(string loginId)
        {
            // Creates a new authority service client for each call.
            return new AuthorityServiceWcf().GetAccountByLoginId(loginId);
        }

        public bool RemoveAccount(string sessionId)
        {
            var loggedOut = _accountHelp.Logout(sessionId);

            // The cache is cleared whatever Logout returned, but not when Logout throws.
            ClearCurrentAccountCache(sessionId);

            return loggedOut;
        }
        #endregion

        /// <summary>
        /// do login.
        /// </summary>
        /// <param name="ticket">The session ticket.</param>
        /// <returns></returns>
        public AccountTicket SignIn(SessionTicket ticket)
        {
            var context = HttpContext.Current;
            // Only fields left null are filled from the current request, so this needs
            // HttpContext.Current and changes the caller's ticket.
            ticket.ClientIp = ticket.ClientIp ?? context.Request.UserHostAddress;
            ticket.ServerIp = ticket.ServerIp ?? context.Request.Url.Authority;
            ticket.RawUrl = ticket.RawUrl ?? context.Request.RawUrl;
            ticket.SessionId = ticket.SessionId ?? SessionHelp.SessionId;

            try
            {
                var at = _accountHelp.Login(ticket);
                if (at.IsLoginFail)
                {
                    // This is caught by the handler below and wrapped again, so a failed login and
                    // a thrown error both leave through ExceptionManager with a LoginException
                    // inside.
                    throw new LoginException(at.Message);
                }
                return at;
            }catch(Exception ex)
            {
                throw ExceptionManager.Instance.CreateException(new LoginException(ex.Message, ex), "登录时出现错误。");
            }
        }

        /// <summary>
        /// 更改当前账户关联用户用
        /// </summary>
        /// <param name="sessionId">会话id</param>
        /// <param name="userId"></param>
        public void SwitchUser(string sessionId, string userId)
        {
            // This throws when the session has no ticket.
            var identities = GetUserIdentities(sessionId);
            // All() is true on an empty list, so an account with no identities rejects every user
            // id.
            if (identities.All(x => x.UserId != userId))
            {
                throw ExceptionManager.Instance.CreateException(
                    new ArgumentOutOfRangeException("userId"),
                    string.Format(
                        "账户与用户不存在启用的关联,会话Id：{0}，用户Id：{1}",
                        sessionId,
                        userId));
            }

            //获取用户时的ccache在改变用户时是替换掉的 所以只需要清除账户缓存
            // The cache is cleared after this call, so a read of the session during the switch
            // cannot keep the old user cached; if the call fails the cache still holds that user.
            _accountHelp.SwitchUser(sessionId, userId);
            ClearCurrentAccountCache(sessionId);
        }

        /// <summary>
        /// 获取登录用户对应能切换的所有用户信息
        /// </summary>
        /// <param name="sessionId"></param>
        /// <returns></returns>
        public IList<UserIdentity> GetUserIdentities(string sessionId)
        {
            var ticket = _accountHelp.GetAccountTicket(sessionId);
            if (ticket != null)
            {
                // Identities are looked up by the account id, not by the current user.
                return _accountHelp.GetUserIdentities(ticket.AccountId);
            }
            else
            {
                var msg = string.Format("{0}尚未登录过", sessionId);
                LoggerManager.Debug(msg);
                throw new Exception(msg);
            }
        }

        #region 菜单
        /// <summary>
        /// 获取账户菜单，用户有权限
        /// </summary>
        /// <param name="sessionId">会话id</param>
        /// <returns></returns>
        public IList<MenuItem> GetAccountMenus(string sessionId)
        {
            var account = GetAccount(sessionId);
            if (account == null)
            {
                // A session that is not logged in gets an empty list, never null.
                return new List<MenuItem>();
            }
            var accountMenus = GetMenusWithUserAllRight(account);

            foreach (var accountMenu in accountMenus)
            {
                if (!string.IsNullOrEmpty(accountMenu.MenuHref))
                {
                    // The check ignores case and looks anywhere in the href, so an existing
                    // "MenuID=" is left alone.
                    if (accountMenu.MenuHref.ToLower().IndexOf("menuid") < 0)
                    {
                        // Menu 12 with "/a/b.aspx" becomes "/a/b.aspx?menuId=12", and "/a?x=1"
                        // becomes "/a?x=1&menuId=12".
                        accountMenu.MenuHref += (accountMenu.MenuHref.IndexOf("?") >= 0 ? "&menuId=" + accountMenu.MenuId : "?menuId=" + accountMenu.MenuId);
                    }
                }
            }
            return accountMenus;
        }

        #region 根据用户信息构造菜单 构建与显示
        private IList<MenuItem> GetMenusWithUserAllRight(Account acc)
        {
            var ssoCacheKey = _ssoMenuCacheService.GetSSOMenuCacheKey();
            // The full menu list is fetched from the single sign-on service on every call.
            var menus = GetAllMenus(ssoCacheKey);
            return GetAccountMenus(acc, menus);
        }
        /// <summary>
        /// 根据账户的权限 生成菜单明细 重载的方法
        /// </summary>
        /// <param name="acc"></param>
        /// <param name="allMenus"></param>
        /// <returns></returns>
        private static List<MenuItem> GetAccountMenus(Account acc, IList<MenuItem> allMenus)
        {
            var userRight = acc.UserAllRight;
            // A menu is kept when the rights contain "M{id}V" or "M{id}E", when its Right is "N",
            // or when Visiable is "Y". Menu 12 with "M12E" is kept; with no matching right, Right
            // "Y" and Visiable "N", it is dropped.
            var accountMenus = from menu in allMenus
                               where !(!userRight.Contains(string.Format("M{0}V", menu.MenuId)) &&
                                       !userRight.Contains(string.Format("M{0}E", menu.MenuId)) &&
                                       menu.Right != "N") || menu.Visiable == "Y"
                               select menu;
            return accountMenus.ToList();
        }

        private IList<MenuItem> GetAllMenus(MenuCacheRefDTO cacheKey)
        {
            //获取完整菜单列表
            return _ssoMenuCacheService.GetAllMenus()
                      .Select(t => t.ToMenuDTO())
                      .OrderBy(t => t.OrderBy)
                      .ToList();
        }
        #endregion

        #region 菜单缓存
        private static string BuildLocalMenusCacheKey(MenuCacheRefDTO cacheKey)
        {
            //版本控制
            return cacheKey.Key + "/" + cacheKey.Version;
        }
        private static string BuildLocalUserMenuCacheKey(MenuCacheRefDTO cacheKey, string userId)
        {
            return cacheKey.Key + "/" + cacheKey.Version + "/" + userId;
        }
        #endregion

        #endregion
    }
}
