/*
 * Manages the signed-in account for the current web request, keyed by a session id kept in a
 * cookie named after the sessionState cookie setting. Static members form a facade over one
 * ISessionHelp instance, by default a SessionHelp over SessionCenter.Default, and SetDefault can
 * replace it. The explicitly implemented interface members do the work by passing the cookie's
 * session id to an ISessionCenter. Reading the current account when the center has none signs the
 * user out, expires the cookie and redirects to login. Sign-in resets a PageCount cookie and wraps
 * unexpected errors into coded exceptions.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.SessionState;
using RENLAVIK.Web.DTO;
using RENLAVIK.Web.Enums;
using TAP.Utility.Logger;
using TAP.Utility.Exceptions;

namespace RENLAVIK.Web.Common
{
    public class SessionHelp : ISessionHelp
    {
        private readonly ISessionCenter _sessionCenter;

        static SessionHelp()
        {
            // The session id cookie takes its name from the cookieName attribute of the
            // sessionState section.
            var section = (SessionStateSection)ConfigurationManager.GetSection("system.web/sessionState");
            SessionName = section.CookieName;

            SessionIdManager = new SessionIDManager();
            // Static calls go to this instance until SetDefault replaces it.
            _sessionHelp = new SessionHelp(SessionCenter.Default);
        }

        public SessionHelp(ISessionCenter sessionCenter)
        {
            _sessionCenter = sessionCenter;
        }

        internal static readonly string SessionName;
        private static readonly SessionIDManager SessionIdManager;
        private static ISessionHelp _sessionHelp;

        /// <summary>
        /// Looks for a non-empty id first in the request cookie, then in a cookie already added to
        /// this response, and only then mints a new id and appends it. The response check lets
        /// several reads in one request, such as the two in SignIn, share the id minted by the
        /// first.
        /// </summary>
        public static string SessionId
        {
            get
            {
                var context = HttpContext.Current;
                if (context.Request.Cookies.AllKeys.Contains(SessionName))
                {
                    var cookie = context.Request.Cookies[SessionName];
                    // An empty value, such as the one SignOut writes, counts as no id.
                    if (cookie != null && !string.IsNullOrEmpty(cookie.Value))
                        return cookie.Value;
                }
                // AllKeys is checked first because reading Response.Cookies by a missing name adds
                // an empty cookie to the response.
                if (context.Response.Cookies.AllKeys.Contains(SessionName))
                {
                    var cookie = context.Response.Cookies[SessionName];
                    if (cookie != null && !string.IsNullOrEmpty(cookie.Value))
                        return cookie.Value;
                }
                var sessionId = SessionIdManager.CreateSessionID(context);
                context.Response.AppendCookie(new HttpCookie(SessionName, sessionId));
                return sessionId;
            }
        }

        /// <summary>
        /// Replaces the instance behind every static member, for all requests, since it is a single
        /// static field.
        /// </summary>
        public static void SetDefault(ISessionHelp sessionHelp)
        {
            _sessionHelp = sessionHelp;
        }

        public static SignInResult SignIn(SessionTicket ticket)
        {
            return _sessionHelp.SignIn(ticket);
        }

        public static Account CurrentAccount
        {
            get
            {
                return _sessionHelp.CurrentAccount;
            }
        }

        public static void SignOut()
        {
            _sessionHelp.SignOut();
        }

        public static SignInResult SignIn(string loginId, string password, string orgId)
        {
            return _sessionHelp.SignIn(loginId, password, orgId);
        }

        /// <summary>
        /// Signs in under the site's default organisation (ConfigHelp.GetDefaultOrgId).
        /// </summary>
        public static SignInResult SignIn(string loginId, string password)
        {
            return SignIn(loginId, password, ConfigHelp.GetDefaultOrgId());
        }

        public static Account GetCurrentAccount(string sessionId)
        {
            return _sessionHelp.GetCurrentAccount(sessionId);
        }

        public static Account GetCurrentAccount()
        {
            return _sessionHelp.CurrentAccount;
        }

        public static bool AccountHasRight(string rightType, string rightId, string what = "R")
        {
            return _sessionHelp.AccountHasRight(rightType, rightId, what);
        }

        public static void SwitchUser(string userId)
        {
            _sessionHelp.SwitchUser(userId);
        }

        public static IList<UserIdentity> GetUserIdentities()
        {
            return _sessionHelp.GetUserIdentities();
        }

        public static IList<MenuItem> GetCurrentAccountMenus()
        {
            // The result is discarded; the call only runs the offline check, which redirects to
            // login when the session has no account, before the menus are fetched.
            GetCurrentAccount();

            return _sessionHelp.GetCurrentAccountMenus();
        }

        IList<MenuItem> ISessionHelp.GetCurrentAccountMenus()
        {
            return _sessionCenter.GetAccountMenus(SessionId);
        }

        IList<UserIdentity> ISessionHelp.GetUserIdentities()
        {
            return _sessionCenter.GetUserIdentities(SessionId);
        }


        void ISessionHelp.SwitchUser(string userId)
        {
            _sessionCenter.SwitchUser(SessionId, userId);
        }

        /// <summary>
        /// The account is looked up through the static facade, not this instance's session center,
        /// so it comes from whatever SetDefault installed.
        /// </summary>
        bool ISessionHelp.AccountHasRight(string rightType, string rightId, string what = "R")
        {
            var account = GetCurrentAccount();
            if (account == null)
            {
                LoggerManager.Debug(string.Format("判断用户权限提示(rightType={0},rightId={1})，没有登录用户。", rightType, rightId));
                return false;
            }
            // A right is matched as a comma-delimited token: rightType "M", rightId "01" and what
            // "R" search UserAllRight for ",M01R,", which ",X02R,M01R," contains, so every entry
            // needs commas on both sides.
            return account.UserAllRight.IndexOf(String.Format(",{0}{1}{2},", rightType, rightId, what), StringComparison.Ordinal) >= 0;
        }

        /// <summary>
        /// Both overloads run OnUserOffline when the session center has no account for the id; they
        /// differ only in where the id comes from.
        /// </summary>
        Account ISessionHelp.GetCurrentAccount()
        {
            var account = _sessionCenter.GetAccount(SessionId);
            if (account == null)
            {
                OnUserOffline();
            }
            return account;
        }

        Account ISessionHelp.GetCurrentAccount(string sessionId)
        {
            var account = _sessionCenter.GetAccount(sessionId);
            if (account == null)
            {
                OnUserOffline();
            }
            return account;
        }

        Account ISessionHelp.CurrentAccount
        {
            get
            {
                return ((ISessionHelp)this).GetCurrentAccount();
            }
        }

        private void OnUserOffline()
        {
            LoggerManager.Info("当前用户已经在其他地方登陆，所以你被踢了");
            // Clears the forms authentication ticket and expires the session id cookie by dating
            // it a year back, so the next request gets a fresh id.
            System.Web.Security.FormsAuthentication.SignOut();
            HttpContext.Current.Response.SetCookie(new HttpCookie(SessionName) { Expires = DateTime.Now.AddYears(-1) });
            // The redirect does not end the response, so the caller still receives the null
            // account. (ReturnUrl as RedirectToLoginPage gives it on Windows; Mono's gives none.)
            HttpContext.Current.Response.Redirect(System.Web.Security.FormsAuthentication.LoginUrl + "?ReturnUrl=" + HttpUtility.UrlEncode(HttpContext.Current.Request.RawUrl), false);
        }

        void ISessionHelp.SignOut()
        {
            // Drops the account in the session center, then overwrites the cookie with an empty
            // value, which the SessionId getter treats as absent.
            _sessionCenter.RemoveAccount(SessionId);
            HttpContext.Current.Response.SetCookie(new HttpCookie(SessionName, String.Empty));
        }

        SignInResult ISessionHelp.SignIn(string loginId, string password, string orgId)
        {
            try
            {
                // Any account already held under this session id is removed before the new
                // sign-in.
                _sessionCenter.RemoveAccount(SessionId);
                var ticket = new FormSessionTicket()
                {
                    SessionId = SessionId,
                    LoginId = loginId,
                    Password = password,
                    OrgId = orgId
                };
                var accountTicket = _sessionCenter.SignIn(ticket);
                // Only NeedChangePassword is told apart; every other result returns Success, and
                // both paths set the PageCount cookie to "0".
                if (accountTicket.Result == LoginResult.NeedChangePassword)
                {
                    HttpContext.Current.Response.AppendCookie(new HttpCookie("PageCount", "0"));
                    return SignInResult.NeedChangePassword;
                }
                HttpContext.Current.Response.AppendCookie(new HttpCookie("PageCount", "0"));
                return SignInResult.Success;
            }
            catch (Exception e)
            {
                // SoltetroException passes through unchanged; other errors are wrapped with the
                // code "SOLTETRO0100400007" when the message contains "windes", and "0101500007"
                // otherwise.
                if (e is SoltetroException)
                    throw;
                if (e.Message.IndexOf("windes", StringComparison.Ordinal) >= 0)
                {
                    throw ExceptionManager.Instance.CreateException("SOLTETRO0100400007", e);
                }
                throw ExceptionManager.Instance.CreateException("0101500007", e);
            }
        }

        SignInResult ISessionHelp.SignIn(SessionTicket ticket)
        {
            try
            {
                // Unlike the form overload, this keeps a session id that the caller put on the
                // ticket, falls back to the cookie id, and removes no existing account first.
                ticket.SessionId = ticket.SessionId ?? SessionId;
                var accountTicket = _sessionCenter.SignIn(ticket);
                if (accountTicket.Result == LoginResult.NeedChangePassword)
                {
                    HttpContext.Current.Response.AppendCookie(new HttpCookie("PageCount", "0"));
                    return SignInResult.NeedChangePassword;
                }
                HttpContext.Current.Response.AppendCookie(new HttpCookie("PageCount", "0"));
                return SignInResult.Success;
            }
            catch (Exception e)
            {
                // Same wrapping as the form overload, but without the "windes" message check.
                if (e is SoltetroException)
                    throw;
                throw ExceptionManager.Instance.CreateException("0101500007", e);
            }
        }
    }
}
