/*
 * Client side of the authority service, forwarding account, rights, menu and identity lookups to
 * the remote service; each call runs on its own channel through OpenConnector, while the channel
 * factory is static and shared by all instances.
 */
using System.Collections.Generic;
using System.ServiceModel;
using RENLAVIK.Web.DTO;

namespace RENLAVIK.Web.Impl
{
    /// <summary>
    /// 权鉴服务Wcf形态
    /// </summary>
    public class AuthorityServiceWcf : IAuthorityService
    {
        static ChannelFactory<IAuthorityService> _channelFactory;

        static AuthorityServiceWcf()
        {
            // The endpoint name must match a client endpoint in the application's configuration;
            // otherwise the type initializer fails and every use of this class throws.
            _channelFactory = new ChannelFactory<IAuthorityService>(ServiceBindingNames.AuthorityService);
        }

        #region IAuthorityService 成员

        public Account GetAccount( string accountId, string userId )
        {
            return _channelFactory.OpenConnector(client=> client.GetAccount(accountId, userId) );
        }

        public IDictionary<string, string> GetUserRights(string userId)
        {
            return _channelFactory.OpenConnector(client => client.GetUserRights(userId));
        }
        public IList<MenuItem> GetUserHasRightMenus(string userId)
        {
            return _channelFactory.OpenConnector(client => client.GetUserHasRightMenus(userId));
        }

        /// <summary>
        /// 获取用户身份列表（多个）
        /// </summary>
        /// <param name="accountId"></param>
        /// <returns></returns>
        public IList<UserIdentity> GetUserIdentities(string accountId)
        {
            // The whole list has been received when the call returns, so it can still be used
            // after OpenConnector closes the channel.
            return _channelFactory.OpenConnector(client => client.GetUserIdentities( accountId ));
        }

        public Account GetAccountByLoginId(string loginId)
        {
            return _channelFactory.OpenConnector(client => client.GetAccountByLoginId(loginId));
        }
        #endregion
    }
}
