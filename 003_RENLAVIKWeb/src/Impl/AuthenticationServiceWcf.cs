/*
 * Client side of the authentication service: each method passes its arguments unchanged to the
 * remote service on a new channel opened by OpenConnector and returns the remote result. One
 * channel factory is built from the endpoint configuration named by
 * ServiceBindingNames.AuthenticationService and shared by all instances.
 */
using System.ServiceModel;
using RENLAVIK.Web.DTO;

namespace RENLAVIK.Web.Impl
{
    /// <summary>
    /// 令牌系统
    /// </summary>
    public class AuthenticationServiceWcf : IAuthenticationService
    {
        /// <summary>
        /// Created once by the static constructor and reused for every call; only the channels it
        /// creates are per call.
        /// </summary>
        static ChannelFactory<IAuthenticationService> _channelFactory;
        static AuthenticationServiceWcf()
        {
            _channelFactory = new ChannelFactory<IAuthenticationService>(ServiceBindingNames.AuthenticationService);
        }

        #region IAuthenticationService 成员

        public AccountTicket Login(SessionTicket ticket)
        {
            return _channelFactory.OpenConnector( client => client.Login( ticket ) );
        }

        public AccountTicket GetAccountTicket(string sessionId)
        {
            return _channelFactory.OpenConnector(client => client.GetAccountTicket(sessionId));
        }

        public bool HasLogin(string loginId, string orgId)
        {
            return _channelFactory.OpenConnector(client => client.HasLogin(loginId, orgId));
        }

        public bool Logout(string sessionId)
        {
            return _channelFactory.OpenConnector(client => client.Logout(sessionId));
        }

        public void SwitchUser(string sessionId, string userId)
        {
            // Uses the Action overload of OpenConnector, since SwitchUser returns nothing.
            _channelFactory.OpenConnector(client => client.SwitchUser(sessionId, userId));
        }

        public string GetUserId(string sessionId)
        {
            return _channelFactory.OpenConnector(client => client.GetUserId(sessionId));
        }

        #endregion
    }
}
