/*
 * Disposable WCF contract that joins the account, identity, rights and menu reads of
 * IAuthorityService, except GetAccountByLoginId, with the login, logout, ticket, login-check and
 * user-switch operations of IAuthenticationService, except GetUserId.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using RENLAVIK.Web.DTO;

namespace RENLAVIK.Web
{
    /// <summary>
    /// 权限服务
    /// </summary>
    [ServiceContract]
    public interface ISecurityService : IDisposable
    {
        [OperationContract]
        Account GetAccount(string accountId, string userId = null);

        [OperationContract]
        IList<UserIdentity> GetUserIdentities(string accountId);

        /// <summary>
        /// SwitchUser is keyed by session id, like the session center's, not by account id.
        /// </summary>
        [OperationContract]
        void SwitchUser(string sessionId, string userId);

        [OperationContract]
        IDictionary<string, string> GetUserRights(string userId);

        [OperationContract]
        IList<MenuItem> GetUserHasRightMenus(string userId);

        [OperationContract]
        AccountTicket Login(SessionTicket ticket);

        [OperationContract]
        bool Logout(string sessionId);

        [OperationContract]
        AccountTicket GetAccountTicket(string sessionId);

        [OperationContract]
        bool HasLogin(string loginId, string orgId);
    }
}
