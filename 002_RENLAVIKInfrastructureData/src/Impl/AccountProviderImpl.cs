/*
 * Loads accounts from the database through Entity Framework and maps them to account DTOs. Each
 * lookup opens its own context, eager-loads the account's private data, persons and department
 * links, and filters by login id, account id or identity number. The entity is converted inside
 * the using block, so the navigation properties the mapping reads are reached before the context
 * is disposed. The single-account mapping and the list mapping differ only in how an ordinary
 * account's district code is filled.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using TAP.Infrastructure.Data;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using TAP.Persistence;
using RENLAVIK.InfrastructureData.Extension;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using RENLAVIK.InfrastructureData.Enums;

namespace RENLAVIK.InfrastructureData.Impl
{
    internal class AccountProviderImpl : IAccountProvider
    {
        AccountDTO IAccountProvider.FindAccountByLoginId(string loginId, string orgId)
        {
            // The login lookup ignores orgId and applies no status filter.
            using (IEfContext ctx = DbFactory.Instance.GetDbContext())
            {
                // The includes load, in this one query, the private data, persons and department
                // links that GetAccountDTO reads; no ordering is applied, so if several rows share
                // a login id the one returned is whichever the database yields first.
                var account = ctx.List<AccountInfo>()
                    .Include(x => x.AccountPrivate)
                    .Include(x => x.Persons)
                    .Include(x => x.Persons.Select(a => a.UserDepartments))
                    .FirstOrDefault(acc => acc.LoginId == loginId);
                if (account == null)
                {
                    return null;
                }
                return GetAccountDTO(account);
            }
        }

        /// <summary>
        /// 根据身份证号查找账号
        /// </summary>
        /// <param name="idcd">身份证号码</param>
        AccountDTO IAccountProvider.FindAccountByIdcd(string idcd)
        {
            using (IEfContext ctx = DbFactory.Instance.GetDbContext())
            {
                // A match needs an enabled person with this identity number, at least one
                // department link whose Status is "1", and an account whose Status is "1", so
                // unlike the login lookup a disabled account is not returned.
                var p = ctx.List<Person>()
                    .Include(x => x.AccountInfo)
                    .Include(x => x.AccountInfo.AccountPrivate)
                    .Include(x => x.UserDepartments)
                    .Status(ModelStateEnum.Enable)
                    .Where(x => x.UserDepartments.Any(c => c.Status == "1"))
                    .Where(x => x.Idcd == idcd)
                    .Where(x => x.AccountInfo.Status == "1")
                    .FirstOrDefault();
                if (p == null)
                {
                    return null;
                }
                return GetAccountDTO(p.AccountInfo);
            }
        }

        /// <summary>
        /// 根据身份证号查找账号
        /// </summary>
        /// <param name="idcd">身份证号码</param>
        IEnumerable<AccountDTO> IAccountProvider.FindAccountByIdcds(string idcd)
        {
            using (IEfContext ctx = DbFactory.Instance.GetDbContext())
            {
                // Same filters as the single lookup except the account status, so disabled
                // accounts are included; the query stays deferred until the mapping enumerates it.
                var p = ctx.List<Person>()
                    .Include(x => x.AccountInfo)
                    .Include(x => x.AccountInfo.AccountPrivate)
                    .Include(x => x.UserDepartments)
                    .Status(ModelStateEnum.Enable)
                    .Where(x => x.UserDepartments.Any(c => c.Status == "1"))
                    .Where(x => x.Idcd == idcd);
                if (p == null)
                {
                    return null;
                }
                // GetAccountDTO enumerates the projection while the context is still open and
                // copies each result into a list, so the returned sequence does not go back to the
                // disposed context.
                return GetAccountDTO(p.Select(x => x.AccountInfo));
            }
        }

        /// <summary>
        /// Looks up by primary key with the same eager loads as the login lookup and no status
        /// filter, so a disabled account is returned too and its state shows only in the DTO's
        /// Status.
        /// </summary>
        AccountDTO IAccountProvider.FindAccount(string accountId)
        {
            using (IEfContext ctx = DbFactory.Instance.GetDbContext())
            {
                var account = ctx.List<AccountInfo>()
                    .Include(x => x.AccountPrivate)
                    .Include(x => x.Persons)
                    .Include(x => x.Persons.Select(a => a.UserDepartments))
                    .FirstOrDefault(x => x.Id == accountId);
                if (account == null)
                {
                    return null;
                }
                return GetAccountDTO(account);
            }
        }
        /// <summary>
        /// HasAvaliableMap is true when at least one enabled person has at least one enabled
        /// department link; NeedChangePassowrd is true only when ResetPwdByNextLoginTime is exactly
        /// 1. A SystemManagerAccount yields type SystemManager and its own district code; any other
        /// account yields Normal with an empty district code. For example, an ordinary account
        /// whose one enabled person has only a disabled department link maps to HasAvaliableMap
        /// false.
        /// </summary>
        private AccountDTO GetAccountDTO(AccountInfo ac)
        {
            SystemManagerAccount smAc = ac as SystemManagerAccount;

            var account = new AccountDTO()
            {
                LoginId = ac.LoginId,
                Password = ac.AccountPrivate.Pwd,
                AccountId = ac.Id,
                HasAvaliableMap = ac.Persons.Status(ModelStateEnum.Enable).Any(x =>
                                                            x.UserDepartments.Status(ModelStateEnum.Enable).Any()),

                NeedChangePassowrd = ac.AccountPrivate.ResetPwdByNextLoginTime == 1,

                Status = ModelStateExtension.ConvertToStatusEnum(ac.Status),
                DistrictCode = smAc != null ? smAc.DistricCode : String.Empty,
                AccountType = (smAc != null ? AccountType.SystemManager : AccountType.Normal)
            };
            return account;
        }

        /// <summary>
        /// 转换账户DTO
        /// </summary>
        /// <param name="acs"></param>
        private IEnumerable<AccountDTO> GetAccountDTO(IEnumerable<AccountInfo> acs)
        {
            List<AccountDTO> list = new List<AccountDTO>();
            foreach (var ac in acs)
            {
                SystemManagerAccount smAc = ac as SystemManagerAccount;

                // Same mapping as the single-account version except the district code of an
                // ordinary account, taken here from the region code of its first person's
                // organisation.
                var account = new AccountDTO()
                {
                    LoginId = ac.LoginId,
                    Password = ac.AccountPrivate.Pwd,
                    AccountId = ac.Id,
                    HasAvaliableMap = ac.Persons.Status(ModelStateEnum.Enable).Any(x =>
                                                                x.UserDepartments.Status(ModelStateEnum.Enable).Any()),

                    NeedChangePassowrd = ac.AccountPrivate.ResetPwdByNextLoginTime == 1,

                    Status = ModelStateExtension.ConvertToStatusEnum(ac.Status),
                    DistrictCode = smAc != null ? smAc.DistricCode : ac.Persons.FirstOrDefault().Organise.RegionCode,
                    AccountType = (smAc != null ? AccountType.SystemManager : AccountType.Normal)
                };
                list.Add(account);
            }
            return list;
        }

    }
}
