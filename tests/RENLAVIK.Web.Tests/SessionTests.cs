/*
 * Tests sign-in, sign-out, the current account, identity switching, right checks and menus through
 * SessionHelp. Each request is simulated with NewRequest, and a session is carried to the next
 * request as the cookie value. Server-side tickets are checked through AuthenticationServiceWcf,
 * so a sign-out on one side is seen on the other. SignedIn yields a session that is already signed
 * in and carried into a fresh request.
 */
using System.Linq;
using RENLAVIK.Web.Common;
using RENLAVIK.Web.DTO;
using RENLAVIK.Web.Enums;
using RENLAVIK.Web.Impl;
using TAP.Utility.Exceptions;
using Xunit;

namespace RENLAVIK.Web.Tests
{
    public class SessionTests : WebTest
    {
        [Fact]
        public void W02_SignInByPasswordAndByTicket_SignOut()
        {
            var request = NewRequest();
            Assert.Equal(SignInResult.Success, SessionHelp.SignIn("zhang", "zhang-pass"));
            // SignIn returns the session id as a response cookie; this value is what later
            // requests pass to NewRequest to resume the session.
            var sessionId = request.Response.Cookies[SessionHelp.SessionName].Value;
            Assert.Equal("zhang", SessionHelp.GetCurrentAccount(sessionId).LoginId);

            NewRequest();
            // Signing in by CA ticket looks the account up by its unique id, here resolving to
            // admin.
            Assert.Equal(SignInResult.Success, SessionHelp.SignIn(new CaTicket { UniqueId = "CA-0001", Password = "admin-pass" }));
            Assert.Equal("admin", SessionHelp.CurrentAccount.LoginId);
            NewRequest();
            // A correct password that is still the default one gives NeedChangePassword instead of
            // Success.
            Assert.Equal(SignInResult.NeedChangePassword, SessionHelp.SignIn("newbie", "init-pass"));

            request = NewRequest(sessionId);
            SessionHelp.SignOut();
            // SignOut sets the cookie to an empty string, and the server-side ticket for the old
            // id is gone.
            Assert.Equal("", request.Response.Cookies[SessionHelp.SessionName].Value);
            Assert.Null(new AuthenticationServiceWcf().GetAccountTicket(sessionId));
        }

        [Fact]
        public void W02_WrongPasswordOrUnknownAccountFails()
        {
            NewRequest();
            // The reason for the failure is carried by the inner exception's message, not by the
            // outer SoltetroException.
            var wrong = Assert.Throws<SoltetroException>(() => SessionHelp.SignIn("zhang", "not-zhang-pass"));
            Assert.Equal("密码错误", wrong.InnerException.Message);
            var unknown = Assert.Throws<SoltetroException>(() => SessionHelp.SignIn("W02-nobody", "x"));
            Assert.Equal("账号不存在", unknown.InnerException.Message);
            // A failed sign-in leaves no ticket for the request's session id.
            Assert.Null(new AuthenticationServiceWcf().GetAccountTicket(SessionHelp.SessionId));
        }

        [Fact]
        public void W03_CurrentAccount_RedirectsToLoginOnceTheTicketIsGone()
        {
            var sessionId = SignedIn("zhang", "zhang-pass");
            var account = SessionHelp.CurrentAccount;
            // Roles and rights are comma-separated lists that begin and end with a comma.
            Assert.Equal(new[] { "U2", "张三", "办公室", ",3,", ",M701V,F9R," }, new[] { account.UserId, account.UserName, account.DeptName, account.Roles, account.UserAllRight });

            new AuthenticationServiceWcf().Logout(sessionId); // signed out elsewhere
            var request = NewRequest(sessionId);
            // With the ticket gone CurrentAccount is null, and the response becomes a 302 to the
            // login page.
            Assert.Null(SessionHelp.CurrentAccount);
            Assert.Equal(302, request.Response.StatusCode);
            // ReturnUrl carries the encoded path of page.aspx, the URL that NewRequest uses.
            Assert.Equal("/login.aspx?ReturnUrl=%2fpage.aspx", request.Response.RedirectLocation);
        }

        [Fact]
        public void W04_IdentitiesAndSwitching()
        {
            SignedIn("zhang", "zhang-pass");
            Assert.Equal(new[] { "U2", "U3" }, SessionHelp.GetUserIdentities().Select(i => i.UserId));
            SessionHelp.SwitchUser("U3");
            Assert.Equal("财务科", SessionHelp.CurrentAccount.DeptName);
            // an identity of another account
            Assert.Throws<SoltetroException>(() => SessionHelp.SwitchUser("U1"));
            // The refused switch leaves the current identity unchanged.
            Assert.Equal("U3", SessionHelp.CurrentAccount.UserId);
        }

        [Fact]
        public void W05_RightCheck()
        {
            SignedIn("zhang", "zhang-pass");
            // With rights M701V and F9R, the test expects F/9 without a third code to pass,
            // M/701/V to pass, and F/9/E to fail.
            Assert.True(SessionHelp.AccountHasRight("F", "9"));
            Assert.True(SessionHelp.AccountHasRight("M", "701", "V"));
            Assert.False(SessionHelp.AccountHasRight("F", "9", "E"));
            NewRequest();
            // A new request without the session cookie has no account, so every right check fails.
            Assert.False(SessionHelp.AccountHasRight("F", "9"));
        }

        [Fact]
        public void W06_MenusOfTheCurrentAccount()
        {
            SignedIn("admin", "admin-pass");
            // Each href gains menuId, joined with "?" or with "&" when it already has a query, as
            // in tab=1&menuId=702.
            Assert.Equal(new[] { "portal/main.aspx?menuId=701", "manage/users.aspx?tab=1&menuId=702", "help.aspx?menuId=703" },
                SessionHelp.GetCurrentAccountMenus().Select(m => m.MenuHref));
            SignedIn("zhang", "zhang-pass");
            // The ordinary account sees menus 701 and 703 but not 702.
            Assert.Equal(new long[] { 701, 703 }, SessionHelp.GetCurrentAccountMenus().Select(m => m.MenuId));
        }
    }
}
