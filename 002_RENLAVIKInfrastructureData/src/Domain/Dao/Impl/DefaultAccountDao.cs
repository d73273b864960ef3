/*
 * Creates, deletes and edits login accounts and their password records through the context handed
 * in by SetDbContext, which must run first since every method reads the db field. A new account
 * gets a GUID id, and its AccountPrivate row reuses that id. Passwords are stored only after
 * Cryptography.EncryptData, and the initial-password entry of CodeCache is used when none is
 * given. A system manager account also gets a Person, a UserDepartment in the virtual organisation
 * and department, and an organise-manager role through IRoleDao. Lookups and edits act on the
 * entities tracked by that context.
 */
using System;
using System.Collections.Specialized;
using System.Data.Entity;
using System.Linq;
using RENLAVIK.InfrastructureData.Domain.Dao.Interface;
using RENLAVIK.InfrastructureData.Domain.Exception;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.Helper;
using RENLAVIK.InfrastructureData.Extension;
using TAP.Utility;
using TAP.Utility.Exceptions;
using TAP.Utility.Security;
using TAP.Persistence;
using TAP.Persistence.Plugin4Ef;

namespace RENLAVIK.InfrastructureData.Domain.Dao.Impl
{
	internal class DefaultAccountDao : IAccountDao, IDbContextConsumer<IAccountDao>
	{
		#region IDbContextConsumer<IAccountDao> 成员

		IAccountDao IDbContextConsumer<IAccountDao>.SetDbContext(IEfContext db)
		{
			// Stored for every later call; a consumer that skips this step gets a
			// NullReferenceException from its first query.
			this.db = db;
			return this;
		}

		#endregion

		private IEfContext db;

		public string AddSystemManager(string districtName, string loginId, string districtCode, string password = null)
		{
			// There is one system manager per district code: if one already exists, its id is
			// returned and nothing else is created, so repeated calls for the same district return
			// the same id.
			SystemManagerAccount systemManagerAccount = (from x in this.db.List<SystemManagerAccount>()
			where x.DistricCode == districtCode
			select x).FirstOrDefault<SystemManagerAccount>();
			if (systemManagerAccount != null)
			{
				return systemManagerAccount.Id;
			}
			systemManagerAccount = new SystemManagerAccount
			{
				Id = Guid.NewGuid().ToString("N"),
				AccountName = districtName + "系统管理员",
				LoginId = loginId,
				Status = ModelStateEnum.Enable.ToFormatString("D"),
				StatusTime = DateTime.Now,
				DistricCode = districtCode
			};
			// The private record shares the account id, which is how ResetPassword later finds it.
			// A null or empty password falls back to the initial password before encryption.
			// ResetPwdByNextLoginTime is 1 only when the
			// ResetPasswordWhenFirstLoginInForNewAccount setting is true, and it defaults to 0
			// when that setting is missing.
			systemManagerAccount.AccountPrivate = new AccountPrivate
			{
				Id = systemManagerAccount.Id,
				Pwd = Cryptography.EncryptData((!string.IsNullOrEmpty(password)) ? password : CodeCache.Instance["系统参数", "初始密码"]),
				ResetPwdByNextLoginTime = Convert.ToInt16(AppSettingCache.Get<bool>("ResetPasswordWhenFirstLoginInForNewAccount", false) ? 1 : 0)
			};
			this.db.List<SystemManagerAccount>().Add(systemManagerAccount);
			// Person and UserDepartment ids come from database sequences rather than GUIDs; the
			// person points to the account through AccountId and sits in the virtual organisation.
			Person person = new Person
			{
				Id = this.db.GetSeqNextVal("S_PERSON"),
				UserName = "系统管理员",
				AccountId = systemManagerAccount.Id,
				OrganiseId = SystemManagerAccount.VirtualOrganiseId,
				Status = ModelStateEnum.Enable.ToFormatString("D")
			};
			this.db.List<Person>().Add(person);
			// Puts the person in the virtual department, with the account name as both duty and
			// title and OrderNo fixed at 0.
			UserDepartment userDepartment = new UserDepartment
			{
				Id = this.db.GetSeqNextVal("S_USERDEPARTMENT"),
				Duty = systemManagerAccount.AccountName,
				Title = systemManagerAccount.AccountName,
				DepartmentId = SystemManagerAccount.VirtualDepartmentId,
				Status = ModelStateEnum.Enable.ToFormatString("D"),
				StatusTime = DateTime.Now,
				OrderNo = 0,
				PersonId = person.Id,
				DutyType = null
			};
			this.db.List<UserDepartment>().Add(userDepartment);
			// The role is keyed on the new UserDepartment id, so this call must come after that
			// row is built.
			this.db.For<IRoleDao>().MapUserRole(userDepartment.Id, SystemRoles.OrganiseManagerId.ToString("D"));
			return systemManagerAccount.Id;
		}

		public void MapPersonAccount(string accountId, string personId)
		{
			// Does nothing when no person has this id; an existing AccountId is overwritten
			// without any check.
			Person person = (from x in this.db.List<Person>()
			where x.Id == personId
			select x).FirstOrDefault<Person>();
			if (person != null)
			{
				person.AccountId = accountId;
			}
		}

		public void DeleteAccount(string accountId, string loginId)
		{
			IEntitySet<AccountInfo> accounts = this.db.List<AccountInfo>();
			IEntitySet<AccountPrivate> accountPrivates = this.db.List<AccountPrivate>();
			// Either or both keys may be given; a null or empty key is skipped, and each other key
			// removes the first account it matches. Include loads AccountPrivate so the password
			// row is removed together with its account.
			if (!string.IsNullOrEmpty(accountId))
			{
				AccountInfo accountInfo = (from x in this.db.List<AccountInfo>().Include(x => x.AccountPrivate)
				where x.Id == accountId
				select x).FirstOrDefault<AccountInfo>();
				if (accountInfo != null)
				{
					accountPrivates.Remove(accountInfo.AccountPrivate);
					accounts.Remove(accountInfo);
				}
			}
			if (!string.IsNullOrEmpty(loginId))
			{
				AccountInfo accountInfo2 = (from x in this.db.List<AccountInfo>().Include(x => x.AccountPrivate)
				where x.LoginId == loginId
				select x).FirstOrDefault<AccountInfo>();
				if (accountInfo2 != null)
				{
					accountPrivates.Remove(accountInfo2.AccountPrivate);
					accounts.Remove(accountInfo2);
				}
			}
		}

		public void DeleteSystemManager(string districtCode)
		{
			SystemManagerAccount systemManagerAccount = (from x in this.db.List<SystemManagerAccount>().IncludeAll()
			where x.DistricCode == districtCode
			select x).FirstOrDefault<SystemManagerAccount>();
			// Nothing happens when no manager has this district code.
			if (systemManagerAccount != null)
			{
				// Dependents go before their owners: user departments first, then each person,
				// then the account. Both collections are copied with ToList so that removals,
				// which can update these navigation collections, don't change them mid-loop.
				foreach (Person person in systemManagerAccount.Persons.ToList<Person>())
				{
					foreach (UserDepartment userDep in person.UserDepartments.ToList<UserDepartment>())
					{
						this.db.List<UserDepartment>().Remove(userDep);
					}
					this.db.List<Person>().Remove(person);
				}
				this.db.List<AccountInfo>().Remove(systemManagerAccount);
			}
		}

		public string AddAccount(string username, string loginid, string districtcode, NameValueCollection extends)
		{
			// A null extends is treated as empty, so the password falls back to the initial
			// password and AccountPrivate is built from no values.
			if (extends == null)
			{
				extends = new NameValueCollection();
			}
			var input = new { Password = extends["Password"] };
			NormalAccount normalAccount = new NormalAccount
			{
				Id = Guid.NewGuid().ToString("N"),
				AccountName = username,
				LoginId = loginid,
				Status = ModelStateEnum.Enable.ToFormatString("D"),
				StatusTime = DateTime.Now,
				AccountPrivate = extends.Convert<AccountPrivate>()
			};
			// These are set after Convert, so the private record always shares the account id and
			// holds the encrypted password, whatever extends carried for these fields.
			normalAccount.AccountPrivate.Id = normalAccount.Id;
			normalAccount.AccountPrivate.Pwd = Cryptography.EncryptData((!string.IsNullOrEmpty(input.Password)) ? input.Password : CodeCache.Instance["系统参数", "初始密码"]);
			this.db.List<AccountInfo>().Add(normalAccount);
			return normalAccount.Id;
		}

		public void ChangeLoginId(string accountid, string newLoginId)
		{
			AccountInfo accountInfo = (from x in this.db.List<AccountInfo>()
			where x.Id == accountid
			select x).FirstOrDefault<AccountInfo>();
			if (accountInfo == null)
			{
				// A missing account raises EntityNotFoundException through ExceptionManager,
				// unlike MapPersonAccount, which ignores a missing person.
				throw ExceptionManager.Instance.CreateException(new EntityNotFoundException<AccountInfo>(accountid), string.Format("修改用户名时出错，没有找到用户Id对应的账户信息。用户Id：【{0}】", accountid));
			}
			accountInfo.LoginId = newLoginId;
		}

		public void ResetPassword(string accountid, string pwd, NameValueCollection extends = null)
		{
			if (extends == null)
			{
				extends = new NameValueCollection();
			}
			// Looked up by account id, which the private record shares with its account.
			AccountPrivate accountPrivate = (from x in this.db.List<AccountPrivate>()
			where x.Id == accountid
			select x).FirstOrDefault<AccountPrivate>();
			if (accountPrivate == null)
			{
				throw ExceptionManager.Instance.CreateException(new EntityNotFoundException<AccountPrivate>(accountid), "没有找到对应Id的账号，无法重置密码");
			}
			// Extra fields are applied first, so the Pwd set below replaces any value that came
			// from extends.
			accountPrivate.FillValue(extends);
			// A null or empty pwd resets to the initial password; if that parameter is missing
			// too, an error is thrown after only the FillValue changes have been made.
			if (string.IsNullOrEmpty(pwd))
			{
				string initialPassword = CodeCache.Instance["系统参数", "初始密码"];
				if (string.IsNullOrEmpty(initialPassword))
				{
					throw ExceptionManager.Instance.CreateException(new ArgumentNullException(), "在重置密码时遇到了“无法读取系统初始密码”的错误，请检查系统初始密码是否存在。");
				}
				accountPrivate.Pwd = Cryptography.EncryptData(initialPassword);
				return;
			}
			accountPrivate.Pwd = Cryptography.EncryptData(pwd);
		}
	}
}
