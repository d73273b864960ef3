/*
 * WCF contract for session-keyed authentication: logging in with a ticket, logging out, reading
 * the ticket or user id for a session, checking whether a login is active, and switching the
 * session's user.
 */
using System.ServiceModel;
using RENLAVIK.Web.DTO;
using System;

namespace RENLAVIK.Web
{
    [ServiceContract]
    public interface IAuthenticationService
    {
        [OperationContract]
        AccountTicket Login(SessionTicket ticket);

        [OperationContract]
        bool Logout(string sessionId);

        [OperationContract]
        AccountTicket GetAccountTicket(string sessionId);

        [OperationContract]
        String GetUserId(string sessionId);

        [OperationContract]
        bool HasLogin(string loginId, string orgId);

        [OperationContract]
        void SwitchUser(string sessionId, string userId);
    }
}
