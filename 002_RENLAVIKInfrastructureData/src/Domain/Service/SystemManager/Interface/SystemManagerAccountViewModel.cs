/*
 * Builds account view models for display: a general account model and a system-manager variant
 * that adds a district code and the mapped persons. Both map a stored status of "1" to
 * ModelStateEnum.Enable and anything else to Disable, and summarise mappings as enabled/total
 * text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.Extension;
using TAP.Utility;
using System.Data.Entity;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    /// <summary>
    /// 账户信息试图模型
    /// </summary>
    public class AccountInfoViewModel:IModelState,IViewModel<AccountInfo,AccountInfoViewModel>
    {
        /// <summary>
        /// 账号名称
        /// </summary>
        public string AccountName { get; set; }
        /// <summary>
        /// 账号编号
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 登录名
        /// </summary>
        public string LoginId { get; set; }
        /// <summary>
        /// 账户状态
        /// </summary>
        public ModelStateEnum Status { get; set; }
        /// <summary>
        /// 最后登录时间
        /// </summary>
        public DateTime? LastLoginTime { get; set; }
        /// <summary>
        /// 已经映射的个数  
        /// </summary>
        public string MappedAccount { get; set; }

        /// <summary>
        /// Reads entity.AccountPrivate and entity.Persons directly, so both must be loaded. With
        /// three mapped persons, two of them passing Status(ModelStateEnum.Enable), MappedAccount
        /// is "2/3".
        /// </summary>
        public AccountInfoViewModel CreateInstance(AccountInfo entity, params object[] para)
        {
            return new AccountInfoViewModel()
            {
                Id = entity.Id,
                AccountName = entity.AccountName,
                LoginId = entity.LoginId,
                Status = entity.Status == "1" ? ModelStateEnum.Enable : ModelStateEnum.Disable,
                LastLoginTime = entity.AccountPrivate.LastLoginTime,
                MappedAccount = string.Format("{0}/{1}", entity.Persons.Status(ModelStateEnum.Enable).Count(), entity.Persons.Count)
            };
        }
    }
    /// <summary>
    /// 管理员账户视图模型
    /// </summary>
    public class SystemManagerAccountViewModel : AccountInfoViewModel, IViewModel<SystemManagerAccount, SystemManagerAccountViewModel>
    {
        /// <summary>
        /// Starts Persons as an empty list, so a model built with new never exposes null Persons;
        /// CreateInstance replaces it.
        /// </summary>
        public SystemManagerAccountViewModel()
        {
            Persons = new List<Person>();
        }

        /// <summary>
        /// As in the base class, Status "1" means enabled.
        /// </summary>
        public SystemManagerAccountViewModel CreateInstance(SystemManagerAccount entity, params object[] para)
        {
            // Here the enabled count checks Status == "1" on each person directly. Persons is
            // copied with ToList into a list the view model holds, with UserDepartments named
            // through Include, and DistrictCode takes entity.DistricCode.
            return new SystemManagerAccountViewModel()
            {
                AccountName = entity.AccountName,
                DistrictCode = entity.DistricCode,
                Id = entity.Id,
                LastLoginTime = entity.AccountPrivate.LastLoginTime,
                LoginId = entity.LoginId,
                MappedAccount = string.Format("{0}/{1}", entity.Persons.Count(a => a.Status == "1"), entity.Persons.Count),
                Status = entity.Status == "1" ? ModelStateEnum.Enable : ModelStateEnum.Disable,
                Persons = entity.Persons.AsQueryable().Include(c => c.UserDepartments).ToList()
            };
        }

        /// <summary>
        /// 行政区划码 
        /// </summary>
        public string DistrictCode { get; set; }

        /// <summary>
        /// 映射到的用户 
        /// </summary>
        public IEnumerable<Person> Persons { get; set; }
    }
}
