using System.Collections.Generic;
using RENLAVIK.Web.DTO;
using System.ServiceModel;

namespace RENLAVIK.Web
{
    /// <summary>
    /// 权限相关服务
    /// </summary>
    [ServiceContract]
    public interface IAuthorityService
    {
        /// <summary>
        /// 获取用户信息
        /// </summary>
        /// <param name="accountId">登录用户ID</param>
        /// <param name="userId">用户ID</param>
        /// <returns>返回用户信息,如果为空传登录用户ID对应账户</returns>
        [OperationContract]
        Account GetAccount(string accountId, string userId = null);

        /// <summary>
        /// 通过登录ID获取账户信息
        /// </summary>
        /// <param name="loginId">登录ID</param>
        /// <returns>如果账户存在则返回账户信息，否则返回null</returns>
        [OperationContract]
        Account GetAccountByLoginId(string loginId);

        /// <summary>
        /// 获取账户可以使用的
        /// </summary>
        [OperationContract]
        IList<UserIdentity> GetUserIdentities(string accountId);

        /// <summary>
        /// 获取用户的权限列表
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns>权限列表</returns>
        [OperationContract]
        IDictionary<string, string> GetUserRights(string userId);
        /// <summary>
        /// 获取用户具有权限的菜单列表
        /// </summary>
        /// <param name="userId">用户ID</param>
        /// <returns>菜单列表</returns>
        [OperationContract]
        IList<MenuItem> GetUserHasRightMenus(string userId);
    }

}
