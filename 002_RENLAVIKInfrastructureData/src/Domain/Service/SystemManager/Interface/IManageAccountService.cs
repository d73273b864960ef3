using System.Collections.Generic;
using System.Collections.Specialized;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    /// <summary>
    /// 账户管理
    /// </summary>
    public interface IManageAccountService : ISoltetroComponent
    {
        /// <summary>
        /// 登录名已经存在
        /// </summary>
        /// <param name="loginId"></param>
        /// <returns></returns>
        bool LoginIdExists(string loginId);
        /// <summary>
        /// 创建账户
        /// </summary>
        /// <param name="data">用户信息</param>
        /// <param name="enbale">创建账号时，区分是创建登录账户，还是暂时不处理帐户</param>
        void CreateUserAccount(NameValueCollection data,bool enbale=true);

        /// <summary>
        /// 检查账户是否可以作为单位的管理员账户
        /// </summary>
        /// <param name="accountId"></param>
        /// <returns></returns>
        bool IsSingleAccountInOrg(string accountId);
        /// <summary>
        /// 添加管理员账户
        /// </summary>
        /// <param name="data"></param>
        void AddAccount(NameValueCollection data);

        /// <summary>
        /// 删除账户，防止账户退出登录状态，删除账户信息时，需要调用此函数，同步用户信息
        /// </summary>
        /// <param name="id"></param>
        void DeleteAccount(string id);

        /// <summary>
        /// 获取用户的所有账户信息
        /// </summary>
        /// <param name="userid"></param>
        /// <returns></returns>
        IList<AccountInfoViewModel> GetUserAccounts(string userid);

        /// <summary>
        /// 修改账户信息
        /// </summary>
        /// <param name="id"></param>
        /// <param name="data"></param>
        void ModifyAccount(string id, NameValueCollection data);
        /// <summary>
        /// 重置登录口令
        /// </summary>
        /// <param name="accountId"></param>
        void ResetPassword(string accountId);

        /// <summary>
        /// 通过登录名，重置登录口令
        /// </summary>
        /// <param name="loginId"></param>
        void ResetPasswordByLoginId(string loginId);
        /// <summary>
        /// 获取建议登录名
        /// </summary>
        /// <param name="accountid"></param>
        /// <param name="loginId"></param>
        /// <returns></returns>
        string GetSuggestLoginId(string accountid, string loginId);
        /// <summary>
        /// 获取行政区划下的系统管理员账户
        /// </summary>
        /// <param name="districtCodes"></param>
        /// <returns></returns>
        IList<SystemManagerAccountViewModel> GetSystemManagerAccounts(params string[] districtCodes);

        /// <summary>
        /// 设置账户状态
        /// </summary>
        /// <param name="accountid"></param>
        /// <param name="status"></param>
        void SetAccountStatus(string accountid, int status);

        /// <summary>
        /// Checks a password for the given login name.
        /// </summary>
        bool CheckPassowrd(string loginId, string pwd);

        /// <summary>
        /// Sets the password by login name, without the old one.
        /// </summary>
        void ChangePassword(string loginId, string pwd);
    }
}
