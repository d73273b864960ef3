/*
 * Manages person-to-department assignments: one method sets the status of every matching
 * UserDepartment row, and the other adds a new assignment at the end of its department's order.
 * SetDbContext must run first, since both methods read the db field.
 */
using System;
using System.Collections.Specialized;
using System.Linq;
using System.Linq.Expressions;
using RENLAVIK.InfrastructureData.Domain.Dao.Interface;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.Extension;
using TAP.Utility;
using TAP.Persistence;

namespace RENLAVIK.InfrastructureData.Domain.Dao.Impl
{
	internal class DefaultUserDepartmentDao : IUserDepartmentDao, IDbContextConsumer<IUserDepartmentDao>
	{
		private IEfContext db;

		#region IDbContextConsumer<IUserDepartmentDao> 成员

		IUserDepartmentDao IDbContextConsumer<IUserDepartmentDao>.SetDbContext(IEfContext db)
		{
			this.db = db;
			return this;
		}

		#endregion

		void IUserDepartmentDao.SetUserDepartmentStatus(ModelStateEnum status, Expression<Func<UserDepartment, bool>> whereUser)
		{
			// A null filter changes nothing rather than touching every row; all matching rows get
			// the same status and timestamp.
			if (whereUser != null)
			{
				foreach (UserDepartment userDep in db.List<UserDepartment>().Where(whereUser).ToList<UserDepartment>())
				{
					userDep.Status = status.ToFormatString("D");
					userDep.StatusTime = DateTime.Now;
				}
			}
		}

		string IUserDepartmentDao.AddUserDepartment(string personId, string deptid, string duty, NameValueCollection data)
		{
			if (data == null)
			{
				data = new NameValueCollection();
			}
			UserDepartment userDepartment = new UserDepartment();
			// Fields from data are applied first; person, department, duty, id and status are then
			// overwritten, so those keys in data are ignored.
			userDepartment.FillValue(data);
			userDepartment.PersonId = personId;
			userDepartment.DepartmentId = deptid;
			userDepartment.Duty = duty;
			userDepartment.Id = db.GetSeqNextVal("S_USERDEPARTMENT");
			userDepartment.Status = ModelStateEnum.Enable.ToFormatString("D");
			userDepartment.StatusTime = DateTime.Now;
			// OrderNo is one past the largest among enabled assignments in the same department, so
			// a maximum of 4 gives 5; an empty department yields null, which becomes 0.
			int? maxOrderNo = (from x in db.List<UserDepartment>(x => x.DepartmentId == userDepartment.DepartmentId).Status(ModelStateEnum.Enable)
			select (int?)x.OrderNo).Max<int?>();
			userDepartment.OrderNo = (maxOrderNo + 1).GetValueOrDefault();
			db.List<UserDepartment>().Add(userDepartment);
			return userDepartment.Id;
		}
	}
}
