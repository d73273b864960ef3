/*
 * Two contracts for session-based sign-in: ISessionHelp works on the current web request, while
 * ISessionCenter takes the session id explicitly and holds the accounts behind it.
 */
using System.Collections.Generic;
using RENLAVIK.Web.DTO;
using RENLAVIK.Web.Enums;

namespace RENLAVIK.Web.Common
{
    public interface ISessionHelp
    {
        /// <summary>
        /// In SessionHelp, "what" is the access letter appended to the type and id when the
        /// account's right list is searched.
        /// </summary>
        bool AccountHasRight(string rightType, string rightId, string what = "R");
        Account GetCurrentAccount();
        Account GetCurrentAccount(string sessionId);
        IList<MenuItem> GetCurrentAccountMenus();
        IList<UserIdentity> GetUserIdentities();
        SignInResult SignIn(SessionTicket ticket);
        SignInResult SignIn(string loginId, string password, string orgId);
        void SignOut();
        void SwitchUser(string userId);
        Account CurrentAccount { get; }
    }

    public interface ISessionCenter
    {
        Account GetAccount(string sessionId);

        IList<MenuItem> GetAccountMenus(string sessionId);

        IList<UserIdentity> GetUserIdentities(string sessionId);

        bool RemoveAccount(string sessionId);

        AccountTicket SignIn(SessionTicket ticket);

        void SwitchUser(string sessionId, string userId);
    }
}
