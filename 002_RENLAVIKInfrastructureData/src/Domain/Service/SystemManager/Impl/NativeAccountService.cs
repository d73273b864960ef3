/*
 * Creates, edits, deletes and checks login accounts, each stored as an AccountInfo row with its
 * password kept apart in an AccountPrivate row. Every operation opens and disposes its own
 * DbFactory context. The writing operations call SaveChanges and then send an
 * AllAccountInfoUpdateMsg through _msgCenter so that account caches can reload. Passwords pass
 * through Cryptography.EncryptData before storage, and CheckPassowrd compares by running the
 * candidate through the same call. Members are explicit interface implementations, so calls
 * between them, such as LoginIdExists, go through a cast to IManageAccountService.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Data.Entity;
using System.Linq;
using RENLAVIK.InfrastructureData.Domain.Dao.Interface;
using RENLAVIK.InfrastructureData.Domain.Exception;
using RENLAVIK.InfrastructureData.Domain.Service.MsgCenter.Interface;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.Extension;
using RENLAVIK.InfrastructureData.Helper;
using TAP.Persistence;
using TAP.Utility;
using TAP.Utility.Exceptions;
using TAP.Utility.Plus4MEF;
using TAP.Utility.Security;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Impl
{
    /// <summary>
    /// 自定义account管理
    /// </summary>
    class NativeAccountService : IManageAccountService, ISoltetroComponent
    {
        /// <summary>
        /// 尝试查找是否已经存在指定登录名的账户
        /// </summary>
        /// <param name="loginId"></param>
        /// <returns></returns>
        bool IManageAccountService.LoginIdExists(string loginId)
        {
            // A fresh context sees only rows already saved, not changes pending in another
            // context.
            using (var context = DbFactory.Instance.GetDbContext())
            {
                // No Status filter is applied here, unlike the password methods below, so any
                // matching row blocks the login name.
                return context.Get<AccountInfo>(x => x.LoginId == loginId) != null;
            }
        }

        /// <summary>
        /// 创建帐户信息
        /// </summary>
        /// <param name="data"></param>
        /// <param name="enbale">是否启用</param>
        void IManageAccountService.CreateUserAccount(NameValueCollection data, bool enbale)
        {
            // A missing key in the collection yields null rather than an exception.
            var userName = data["UserName"];
            var accountName = data["AccountName"];
            var loginId = data["LoginId"];
            var pwd = data["Password"];
            var organiseId = data["OrganiseId"];
            // Status is stored as text: "1" when enabled, "0" otherwise.
            var status = enbale ? "1" : "0";
            if (string.IsNullOrEmpty(loginId))
            {
                throw ExceptionManager.Instance.CreateException(new ArgumentNullException("LoginId不能为空"), "已存在相同的登录名");
            }
            if (string.IsNullOrEmpty(organiseId))
            {
                throw ExceptionManager.Instance.CreateException(new ArgumentNullException("OrganiseId不能为空"), "已存在相同的登录名");
            }
            // The duplicate check runs before any entity is built, so a repeated LoginId throws
            // without any write.
            if (((IManageAccountService)this).LoginIdExists(loginId))
            {
                throw ExceptionManager.Instance.CreateException(new EntityExistsException<AccountInfo>(null, "已存在相同的登录名"), "已存在相同的登录名");
            }

            // Id is a new GUID in the 32-digit lowercase "N" form, while AddAccount upper-cases
            // its ids. AccountName falls back to UserName, e.g. UserName "Admin" with an empty
            // AccountName stores "Admin".
            var accountInfo = new AccountInfo
            {
                Id = Guid.NewGuid().ToString("N"),
                AccountName = string.IsNullOrEmpty(accountName) ? userName : accountName,
                LoginId = loginId,
                Status = status,
            };
            //获取系统参数——初始密码
            if (pwd == null)
            {
                // Only a null Password, meaning the key is absent, takes the system parameter; an
                // empty string is handled by the next step.
                pwd = CodeCache.Instance["系统参数", "初始密码"];
            }
            //如果密码为空的话，那么使用loginid替制密码
            if (string.IsNullOrEmpty(pwd))
            {
                // When both the supplied and the system password are empty, the login name becomes
                // the password, e.g. LoginId "wang01" stores the encrypted form of "wang01".
                pwd = accountInfo.LoginId;
            }
            // Only the encrypted text reaches the entity. Because AccountPrivate is attached
            // through the navigation property, the one SaveChanges below inserts both rows.
            accountInfo.AccountPrivate = new AccountPrivate()
            {
                Pwd = Cryptography.EncryptData(pwd)
            };
            // This check runs before any database write, so a failure here leaves nothing saved.
            if (string.IsNullOrEmpty(data["UserId"]))
            {
                throw new ArgumentNullException("UserId不能为空");
            }

            using (var context = DbFactory.Instance.GetDbContext())
            {
                context.List<AccountInfo>().Add(accountInfo);
                // Saving before the message is sent lets cache listeners read the new row. If
                // SaveChanges throws, no message goes out.
                context.SaveChanges();
                //系统内的账户信息发生了变化，需要发送账户信息刷新消息，用于缓存更新
                _msgCenter.SendMsg(this, new AllAccountInfoUpdateMsg());
            }
        }

        /// <summary>
        /// 查询是否在某comp里是唯一账户。
        /// </summary>
        /// <param name="accountId"></param>
        /// <returns></returns>
        bool IManageAccountService.IsSingleAccountInOrg(string accountId)
        {
            // Returns false for every accountId without querying.
            return false;
        }

        /// <summary>
        /// 删除给定id对应的账户
        /// </summary>
        /// <param name="id"></param>
        void IManageAccountService.DeleteAccount(string id)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                //删除账户基础信息表
                var accountlist = context.List<AccountInfo>();
                // Both tables are matched on the same id, because an account's AccountPrivate row
                // shares the AccountInfo key (see AddAccount). An unknown id matches no rows.
                accountlist.RemoveRange(x => x.Id == id);
                //删除账户隐私信息表
                var accountprivatelist = context.List<AccountPrivate>();
                accountprivatelist.RemoveRange(x => x.Id == id);
                context.SaveChanges();
                //系统内的账户信息发生了变化，需要发送账户信息刷新消息，用于缓存更新
                _msgCenter.SendMsg(this, new AllAccountInfoUpdateMsg());
            }
        }

        /// <summary>
        /// 查询某个组织架构下的所有的账号信息
        /// </summary>
        /// <param name="userid">编号</param>
        /// <returns></returns>
        IList<AccountInfoViewModel> IManageAccountService.GetUserAccounts(string userid)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                // userid is compared with the Id of each person's UserDepartments entries. ToList
                // runs the person query first, and each person's AccountInfo is then read and
                // converted in memory.
                var accounts = context.List<Person>().Where(x => x.UserDepartments.Any(a => a.Id == userid)).ToList().Select(x => x.AccountInfo).Select(x => x.ConvertViewModel<AccountInfo, AccountInfoViewModel>());
                // The Select above is deferred until this ToList, so it must stay inside the using
                // block while the context is open.
                return accounts.ToList();
            }
        }

        /// <summary>
        /// 更新账户信息
        /// </summary>
        /// <param name="id">编号</param>
        /// <param name="data">账户信息</param>
        void IManageAccountService.ModifyAccount(string id, NameValueCollection data)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                // A missing id throws EntityNotFoundException through ExceptionManager instead of
                // returning.
                var account = context.List<AccountInfo>(x => x.Id == id).FirstOrDefault();
                if (account == null)
                {
                    throw ExceptionManager.Instance.CreateException(new EntityNotFoundException<AccountInfo>(id), "找不到对应id的accountinfo信息");
                }
                // FillValue changes the tracked entity in place, and SaveChanges then writes those
                // changes.
                account.FillValue(data);
                context.SaveChanges();
                //系统内的账户信息发生了变化，需要发送账户信息刷新消息，用于缓存更新
                _msgCenter.SendMsg(this, new AllAccountInfoUpdateMsg());
            }
        }

        /// <summary>
        /// 重置密码
        /// </summary>
        /// <param name="accountId">账户编号</param>
        void IManageAccountService.ResetPassword(string accountId)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                // The lookup is on AccountPrivate, whose Id equals the account's AccountInfo Id.
                var account = context.List<AccountPrivate>(x => x.Id == accountId).FirstOrDefault();
                if (account == null)
                {
                    throw ExceptionManager.Instance.CreateException(new EntityNotFoundException<AccountPrivate>(accountId), "没有找到对应Id的账号，无法重置密码");
                }
                // The DAO gets a null password and a ResetPwdByNextLoginTime flag. The flag is "1"
                // or "0" from the ResetPasswordWhenFirstLoginInForNewAccount setting, which
                // defaults to false, giving "0".
                context.For<IAccountDao>()
                    .ResetPassword(account.Id, null, new NameValueCollection()
                    {
                        {"ResetPwdByNextLoginTime",AppSettingCache.Get<bool>("ResetPasswordWhenFirstLoginInForNewAccount",false)? "1" : "0"}
                    });
                // Commits whatever the DAO changed through this same context.
                context.SaveChanges();
                //系统内的账户信息发生了变化，需要发送账户信息刷新消息，用于缓存更新
                _msgCenter.SendMsg(this, new AllAccountInfoUpdateMsg());
            }
        }

        #region 打通账户模块

        /// <summary>
        /// 添加账户
        /// </summary>
        /// <param name="data"></param>
        void IManageAccountService.AddAccount(NameValueCollection data)
        {
            // Unlike CreateUserAccount, this method treats an empty Password like a missing one.
            // An empty system initial password is an error here, not a fall-back to the login
            // name.
            var pwd = data["Password"];
            if (string.IsNullOrEmpty(pwd))
            {
                pwd = CodeCache.Instance["系统参数", "初始密码"];
                if (string.IsNullOrEmpty(pwd))
                {
                    throw ExceptionManager.Instance.CreateException(new ArgumentNullException(), "创建用户时“无法读取系统初始密码”，请检查系统初始密码是否存在。");
                }
            }
            var t = new
            {
                AccountName = data["AccountName"],
                LoginId = data["LoginId"],
                PwdStr = pwd,
                OrgId = data["OrgId"]
            };
            if (string.IsNullOrEmpty(t.AccountName))
            {
                throw ExceptionManager.Instance.CreateException(new ArgumentNullException(), "创建用户时“账户名AccountName为空”，创建用户失败。");
            }
            if (string.IsNullOrEmpty(t.LoginId))
            {
                throw ExceptionManager.Instance.CreateException(new ArgumentNullException("loginid"), "添加账号时，登录名不得为空");
            }
            if (((IManageAccountService)this).LoginIdExists(t.LoginId))
            {
                throw ExceptionManager.Instance.CreateException(new EntityExistsException<AccountInfo>(null, "已存在相同的登录名"), "已存在相同的登录名");
            }
            using (var context = DbFactory.Instance.GetDbContext())
            {
                // Id is the GUID in upper-case "N" form. Status is ModelStateEnum.Enable formatted
                // with "D", its numeric value as text.
                var ai = new AccountInfo()
                {
                    Id = Guid.NewGuid().ToString("N").ToUpper(),
                    AccountName = t.AccountName,
                    LoginId = t.LoginId,
                    Status = ModelStateEnum.Enable.ToFormatString("D"),
                };
                // The private row takes the account's Id, which DeleteAccount and ResetPassword
                // rely on when they match AccountPrivate by account id.
                ai.AccountPrivate = new AccountPrivate()
                {
                    Id = ai.Id,
                    Pwd = Cryptography.EncryptData(t.PwdStr)
                };
                context.List<AccountInfo>().Add(ai);
                context.SaveChanges();
                //系统内的账户信息发生了变化，需要发送账户信息刷新消息，用于缓存更新
                this._msgCenter.SendMsg(this, new AllAccountInfoUpdateMsg());
            }
        }

        /// <summary>
        /// 根据accountid和loginid获取一个与loginid相近的内容
        /// （1）如果loginid在accounted对应的帐户里，则直接返回登录名
        /// （2）如果loginid在系统中已存在，则在后面加上一个随机的数字
        /// （3）如果系统中不存在，则直接返回
        /// </summary>
        /// <param name="accountid"></param>
        /// <param name="loginId"></param>
        /// <returns></returns>
        string IManageAccountService.GetSuggestLoginId(string accountid, string loginId)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                var query = context.List<AccountInfo>();
                // An account that already owns this login name gets it back unchanged, so editing
                // an account never suggests a new name for itself.
                if (query.Any(x => x.Id == accountid && x.LoginId == loginId))
                {
                    return loginId;
                }
                if (((IManageAccountService)this).LoginIdExists(loginId))
                {
                    var makeup = new Random();
                    // Next(10000) yields 0 to 9999, appended without padding, e.g. "wang" becomes
                    // "wang4821" or "wang7".
                    var result = string.Format("{0}{1}", loginId, makeup.Next(10000));
                    // Draws again until no account uses the candidate; each try is one database
                    // query.
                    while (query.Any(x => x.LoginId == result))
                    {
                        result = string.Format("{0}{1}", loginId, makeup.Next(10000));
                    }
                    return result;
                }
                else
                {
                    return loginId;
                }
            }
        }

        /// <summary>
        /// 获取指定部门的系统管理员列表信息
        /// </summary>
        /// <param name="districtCodes">限定行政区划编码，如果为空或不传递则查询所有，否则查询指定行政区划信息</param>
        /// <returns></returns>
        IList<SystemManagerAccountViewModel> IManageAccountService.GetSystemManagerAccounts(params string[] districtCodes)
        {
            IList<SystemManagerAccountViewModel> result;
            using (var context = DbFactory.Instance.GetDbContext())
            {
                var query = context.List<SystemManagerAccount>().IncludeAll();
                if (districtCodes != null && districtCodes.Length > 0)
                {
                    // Contains over the array is translated to an IN test on DistricCode.
                    query = query.Where(x => districtCodes.Contains(x.DistricCode));
                }
                // The extra Include loads each person's UserDepartments. ToList ends the database
                // query, so ConvertViewModel runs in memory, and the result is built before the
                // context is disposed.
                result = query.Include(x => x.Persons.Select(y => y.UserDepartments)).ToList()
                    .Select(x => x.ConvertViewModel<SystemManagerAccount, SystemManagerAccountViewModel>()).ToList();
            }
            return result;
        }

        /// <summary>
        /// 变更账户状态。
        /// </summary>
        /// <param name="accountid"></param>
        /// <param name="status">状态，可以参看tap_inf_lkp_enablestatus，1表示启用，0表示停用，-1表示软删除</param>
        void IManageAccountService.SetAccountStatus(string accountid, int status)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                var accountInfo = context.List<AccountInfo>().FirstOrDefault(x => x.Id == accountid);
                if (accountInfo == null)
                {
                    throw ExceptionManager.Instance.CreateException(new EntityNotFoundException<AccountInfo>(accountid), "未找到对应Id的账号信息");
                }
                // Any integer is stored as its decimal text, e.g. -1 becomes "-1".
                accountInfo.Status = status.ToString();
                context.SaveChanges();
                //系统内的账户信息发生了变化，需要发送账户信息刷新消息，用于缓存更新
                this._msgCenter.SendMsg(this, new AllAccountInfoUpdateMsg());
            }
        }

        /// <summary>
        /// 如果loginid在数据库里有对应的账号，那么执行重置密码的动作
        /// </summary>
        /// <param name="loginId"></param>
        void IManageAccountService.ResetPasswordByLoginId(string loginId)
        {
            using (var dbContext = DbFactory.Instance.GetDbContext())
            {
                // Only accounts that pass the Status filter for ModelStateEnum.Enable are found,
                // so a disabled login name throws here.
                var accountInfo = dbContext.List<AccountInfo>().Status(ModelStateEnum.Enable).FirstOrDefault(x => x.LoginId == loginId);
                if (accountInfo == null)
                {
                    throw ExceptionManager.Instance.CreateException(new ArgumentOutOfRangeException("loginId"), "重置密码时遇到了找不到对应loginid的账户信息的错误");
                }
                ((IManageAccountService)this).ResetPassword(accountInfo.Id);
                //系统内的账户信息发生了变化，需要发送账户信息刷新消息，用于缓存更新
                this._msgCenter.SendMsg(this, new AllAccountInfoUpdateMsg());
            }
        }

        /// <summary>
        /// 检查密码是否正确
        /// </summary>
        /// <param name="loginId"></param>
        /// <param name="pwd"></param>
        /// <returns></returns>
        bool IManageAccountService.CheckPassowrd(string loginId, string pwd)
        {
            using (var dbContext = DbFactory.Instance.GetDbContext())
            {
                var accountInfo = dbContext.List<AccountInfo>().Status(ModelStateEnum.Enable).FirstOrDefault(x => x.LoginId == loginId);
                // An unknown or disabled login name throws instead of returning false.
                if (accountInfo == null)
                {
                    throw ExceptionManager.Instance.CreateException(new ArgumentOutOfRangeException("loginId"), "修改密码时没有找到对应登录名的账号");
                }
                // The match holds only if EncryptData gives the same output each time for the same
                // input.
                return (accountInfo.AccountPrivate.Pwd == Cryptography.EncryptData(pwd));
            }
        }

        /// <summary>
        /// 设置密码
        /// </summary>
        /// <param name="loginId"></param>
        /// <param name="pwd"></param>
        void IManageAccountService.ChangePassword(string loginId, string pwd)
        {
            using (var dbContext = DbFactory.Instance.GetDbContext())
            {
                // AccountPrivate is included so that the password can be set on the loaded row.
                var accountInfo = dbContext.List<AccountInfo>().Include(x => x.AccountPrivate).Status(ModelStateEnum.Enable).FirstOrDefault(x => x.LoginId == loginId);
                if (accountInfo == null)
                {
                    throw ExceptionManager.Instance.CreateException(new ArgumentOutOfRangeException("loginId"), "修改密码时没有找到对应登录名的账号");
                }
                accountInfo.AccountPrivate.Pwd = Cryptography.EncryptData(pwd);
                // Clears the forced-change flag that ResetPassword may have set, so a user who has
                // just chosen a password is not asked again.
                accountInfo.AccountPrivate.ResetPwdByNextLoginTime = 0;
                dbContext.SaveChanges();
                //系统内的账户信息发生了变化，需要发送账户信息刷新消息，用于缓存更新
                this._msgCenter.SendMsg(this, new AllAccountInfoUpdateMsg());
            }
        }

        #endregion

        /// <summary>
        /// 消息处理中心
        /// </summary>
        private IMsgCenter _msgCenter = TAP.Infrastructure.Dependency.DependencyContainerFactory.Resolve<IMsgCenter>();
    }
}
