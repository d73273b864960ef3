/*
 * Facade behind ISecurityService that passes each call unchanged to one of two held services.
 * Login, logout, session tickets, login checks and user switching go to the authentication
 * service, while accounts, rights, menus and user identities go to the authority service. The two
 * services come either from the parameterless constructor, which builds the WCF clients, or from
 * the caller. Dispose only drops both references.
 */
using System;
using System.Collections.Generic;

using RENLAVIK.Web.Common;
using RENLAVIK.Web.DTO;

namespace RENLAVIK.Web.Impl
{
    /// <summary>
    /// 安全服务
    /// </summary>
    public class SecurityService : ISecurityService, IDisposable
    {
        /// <summary>
        /// 身份验证服务
        /// </summary>
        private IAuthenticationService _authenticationService;

        /// <summary>
        /// 权限验证服务
        /// </summary>
        private IAuthorityService _authorityService;

        /// <summary>
        /// 初始化
        /// </summary>
        public SecurityService()
        {
            // The WCF clients keep no per-instance state, so each SecurityService gets light
            // wrappers over channel factories that all instances share.
            _authenticationService = new AuthenticationServiceWcf();
            _authorityService = new AuthorityServiceWcf();
        }

        /// <summary>
        /// 初始化
        /// </summary>
        /// <param name="authenticationService"></param>
        /// <param name="authorityService"></param>
        public SecurityService( IAuthenticationService authenticationService, IAuthorityService authorityService )
        {
            // Neither argument is checked; a null service shows up as a NullReferenceException on
            // the first call routed to it.
            _authenticationService = authenticationService;
            _authorityService = authorityService;
        }

        #region ISecurityService Members

        #region 权鉴

        /// <summary>
        /// 获取账户
        /// </summary>
        /// <param name="accountId"></param>
        /// <param name="userId"></param>
        /// <returns></returns>
        public Account GetAccount( string accountId, string userId = null )
        {
            // A null userId, the default, is passed on to the authority service as is.
            return _authorityService.GetAccount( accountId, userId );
        }

        /// <summary>
        /// 获取用户权限
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public IDictionary<string, string> GetUserRights( string userId )
        {
            return _authorityService.GetUserRights( userId );
        }

        /// <summary>
        /// 获取角色可用的菜单
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        public IList<MenuItem> GetUserHasRightMenus( string userId )
        {
            return _authorityService.GetUserHasRightMenus( userId );
        }

        #endregion 权鉴

        #region 身份验证

        /// <summary>
        /// 0登录（sessinoId)
        /// </summary>
        /// <param name="ticket">会话凭据</param>
        /// <returns>账户对象凭据</returns>
        public AccountTicket Login( SessionTicket ticket )
        {
            // Returns whatever ticket the authentication service issues for the session ticket;
            // nothing is kept on this side.
            return _authenticationService.Login( ticket );
        }

        /// <summary>
        /// 退出登录（sessionId)
        /// </summary>
        /// <returns></returns>
        public bool Logout(string sessionId)
        {
            return _authenticationService.Logout(sessionId);
        }

        /// <summary>
        /// 获取账户凭据
        /// </summary>
        /// <param name="sessionId"></param>
        /// <returns>返回null表示用户未登录</returns>
        public AccountTicket GetAccountTicket(string sessionId)
        {
            return _authenticationService.GetAccountTicket(sessionId);
        }

        /// <summary>
        /// 是否登录
        /// </summary>
        public bool HasLogin(string loginId, string orgId)
        {
            return _authenticationService.HasLogin(loginId, orgId);
        }

        /// <summary>
        /// 获取用户身份列表（多个）
        /// </summary>
        /// <param name="accountId"></param>
        /// <returns></returns>
        public IList<UserIdentity> GetUserIdentities(string accountId)
        {
            // Served by the authority service, even though it sits among the authentication
            // members.
            return _authorityService.GetUserIdentities(accountId);
        }

        /// <summary>
        /// 切换用户
        /// </summary>
        /// <param name="sessionId"></param>
        /// <param name="userId"></param>
        public void SwitchUser(string sessionId, string userId)
        {
            // No check against GetUserIdentities is made here before the switch is forwarded.
            _authenticationService.SwitchUser(sessionId, userId);
        }

        #endregion 身份验证

        #region IDisposable Members

        /// <summary>
        /// 释放资源
        /// </summary>
        public void Dispose()
        {
            // Nothing remote is closed here, because the channel factories live in static fields
            // of the WCF clients. After this call, every member throws a NullReferenceException.
            _authenticationService = null;
            _authorityService = null;
        }

        #endregion IDisposable Members

        #endregion ISecurityService Members
    }
}
