/*
 * Creates and edits department rows through an IEfContext that SetDbContext must supply before any
 * other call, since every method reads the db field. AddDepartment builds the entity from optional
 * extra values, SetLeader updates an existing row and CreateCode proposes the next department
 * code; none of them calls SaveChanges itself.
 */
using System;
using System.Linq;
using RENLAVIK.InfrastructureData.Domain.Dao.Interface;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.Extension;
using TAP.Persistence;
using TAP.Utility;
using TAP.Utility.Exceptions;

namespace RENLAVIK.InfrastructureData.Domain.Dao.Impl
{
	internal class DefaultDepartmentDao : IDepartmentDao, IDbContextConsumer<IDepartmentDao>
	{
		private IEfContext db;

		public IDepartmentDao SetDbContext(IEfContext db)
		{
			this.db = db;
			return this;
		}

		public string AddDepartment(string orgId, string deptName, string deptAbbr, string deptType, string deptCode,
			System.Collections.Specialized.NameValueCollection extends = null)
		{
			// A null collection is replaced by an empty one so the Convert call always gets a
			// collection; the explicit arguments below then overwrite the matching fields.
			if (extends == null)
			{
				extends = new System.Collections.Specialized.NameValueCollection();
			}
			var dept = extends.Convert<Department>();
			dept.Id = db.GetSeqNextVal("S_DEPARTMENT");
			dept.Name = deptName;
			dept.Abbr = deptAbbr;
			dept.DeptKind = deptType;
			dept.Code = deptCode;
			dept.OrganiseId = orgId;
			dept.Status = ModelStateEnum.Enable.ToFormatString("D");
			dept.StatusTime = DateTime.Now;
			// One past the highest order among enabled departments of the same organisation; with
			// none, Max yields null and the result is 0, so orders 0 and 4 give 5.
			dept.OrderNo = (db.List<Department>()
				.Status(ModelStateEnum.Enable)
				.Where(x => x.OrganiseId == dept.OrganiseId)
				.Max(x => (int?)x.OrderNo) + 1) ?? 0;
			db.List<Department>().Add(dept);
			return dept.Id;
		}

		public void SetLeader(string deptid, string personid)
		{
			var p = db.List<Department>().FirstOrDefault(x => x.Id == deptid);
			if (p == null)
			{
				throw ExceptionManager.Instance.CreateException(new ArgumentOutOfRangeException(nameof(deptid)),
					"设置负责人时，没有找到对应Id的部门信息");
			}
			p.LeaderId = personid;
		}

		public string CreateCode(string orgid)
		{
			// Codes are parsed as integers after loading, so a non-numeric code throws
			// FormatException and an organisation with no enabled departments gets "01";
			// codes 03 and 07 give "08", and values past 99 grow beyond two digits.
			return ((db.List<Department>()
				.Status(ModelStateEnum.Enable)
				.Where(x => x.OrganiseId == orgid)
				.ToList()
				.Max(x => (int?)int.Parse(x.Code)) ?? 0)+1)
				.ToString()
				.PadLeft(2, '0');
		}
	}
}
