/*
 * In-process authority service that answers only the account lookup by login id, using the
 * accounts SessionCenter holds as logged in. Every other member throws NotSupportedException, so
 * it suits only callers that need GetAccountByLoginId alone.
 */
using System;
using System.Collections.Generic;
using RENLAVIK.Web.Common;
using RENLAVIK.Web.DTO;

namespace RENLAVIK.Web.SSO
{
    /// <summary>
    /// 权鉴服务
    /// </summary>
    public class NativeAuthorityService : IAuthorityService
    {
        public Account GetAccountByLoginId(string loginId)
        {
            return SessionCenter.GetLoginedAccountByLoginId(loginId);
        }

        public Account GetAccount(string accountId, string userId = null)
        {
            // Thrown for any arguments, including the default null userId.
            throw new NotSupportedException();
        }

        public IList<MenuItem> GetUserHasRightMenus(string userId)
        {
            throw new NotSupportedException();
        }

        public IList<UserIdentity> GetUserIdentities(string accountId)
        {
            throw new NotSupportedException();
        }

        public IDictionary<string, string> GetUserRights(string userId)
        {
            throw new NotSupportedException();
        }
    }
}
