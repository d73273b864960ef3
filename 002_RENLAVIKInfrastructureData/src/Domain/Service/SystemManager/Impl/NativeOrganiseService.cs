/*
 * Reads, adds, edits, disables and reorders organisation units, and keeps each unit's departments,
 * roles and user links in step. Each method opens its own database context from DbFactory and
 * disposes it before returning. Read methods turn Organise entities into OrganiseViewModel objects
 * and mostly sort them by OrderNo. The add, edit, delete and reorder methods publish an
 * OgranizationInfoUpdateMsg with the unit id through the shared message center once their changes
 * are saved.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using TAP.Assertion;
using TAP.Infrastructure.Dependency;
using RENLAVIK.InfrastructureData.Domain.Dao.Interface;
using RENLAVIK.InfrastructureData.Domain.Exception;
using RENLAVIK.InfrastructureData.Domain.Service.MsgCenter.Interface;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.Extension;
using TAP.Persistence;
using TAP.Utility;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Impl
{
	internal class NativeOrganiseService : IManageOrganiseService, ISaveItemOrderService, ISoltetroComponent
	{

		OrganiseViewModel IManageOrganiseService.GetOrganise(string orgId)
		{
			using (var db = DbFactory.Instance.GetDbContext())
			{
				return db.Get<Organise>(x => x.Id == orgId).ConvertViewModel<Organise, OrganiseViewModel>();
			}
		}

		IList<OrganiseViewModel> IManageOrganiseService.GetAllOrganises()
		{
			using (var db = DbFactory.Instance.GetDbContext())
			{
				// OrderBy runs in the query, and ToList loads the rows before ConvertViewModel
				// runs in memory.
				return db.List<Organise>().OrderBy(x => x.OrderNo).ToList()
					.Select(x => x.ConvertViewModel<Organise, OrganiseViewModel>()).ToList();
			}
		}

		IList<OrganiseViewModel> IManageOrganiseService.GetChildrenOrganise(string superid)
		{
			using (var db = DbFactory.Instance.GetDbContext())
			{
				return db.List<Organise>(x => x.SuperId == superid)
					.OrderBy(x => x.OrderNo).ToList().Select(x => x.ConvertViewModel<Organise, OrganiseViewModel>())
					.ToList();
			}
		}
		string IManageOrganiseService.AddOrganise(NameValueCollection rowData)
		{
			// Form keys are read into one object: DistrictCode, OrganiseCode, OrganiseName, Abbr
			// and OrganiseNature.
			var info = new
				{
					DistrictCode = rowData["DistrictCode"],
					Code = rowData["OrganiseCode"],
					Name = rowData["OrganiseName"],
					Abbr = rowData["Abbr"],
					Nature = rowData["OrganiseNature"]
				};
			if (string.IsNullOrEmpty(info.DistrictCode))
			{
				throw TAP.Utility.Exceptions.ExceptionManager.Instance.CreateException(new
				   ArgumentNullException("行政区划代码"), "添加机构时，行政区划代码为空。");
			}
			using (var db = DbFactory.Instance.GetDbContext())
			{
				// The whole form collection goes to the DAO as well, together with the fields
				// picked out above.
				var newOrgId = db.For<IOrganiseDao>()
					.AddOrganise(info.Code, info.Name, info.Abbr, info.Nature, info.DistrictCode,
					             rowData);
				//若新添机构性质为事业，则自动新增加一个与机构同名的部门，否则为内设机构则自动创建角色
				if (info.Nature == "事业")
				{
					db.For<IDepartmentDao>().AddDepartment(newOrgId, info.Name, info.Abbr, "直属单位", info.Code, null);
				}
				else
				{
					// Any nature other than exactly "事业", including a missing one, takes this
					// branch: a role for all of the unit's users plus an "办公室" department with
					// code "10".
					db.For<IRoleDao>().AddRoleForAllOrganiseUsers(newOrgId);
					db.For<IDepartmentDao>().AddDepartment(newOrgId, "办公室", "办公室", "业务部门", "10", null);
				}
				// The new unit, its department and any role are saved in one call, so the message
				// below only goes out once the data is stored.
				db.SaveChanges();
				_msgCenter.SendMsg(this, new OgranizationInfoUpdateMsg
				{
					OrganiseId = newOrgId
				});
				return newOrgId;
			}
		}

		string IManageOrganiseService.ModifyOrganise(NameValueCollection rowData)
		{
				
			var orgId = rowData["Id"];
			using (var db = DbFactory.Instance.GetDbContext())
			{
				var orgInDb = db.Get<Organise>(x => x.Id == orgId);
				if (orgInDb == null)
				{
					// A missing unit gives an empty string here, while DeleteOrganise throws in
					// the same case.
					return string.Empty;
				}
				// These keys copy form names onto entity property names so FillValue can map them.
				// NameValueCollection.Add changes the caller's collection in place.
				rowData.Add("Name", rowData["OrganiseName"]);
				rowData.Add("Code", rowData["OrganiseCode"]);
				rowData.Add("Nature", rowData["OrganiseNature"]);
				orgInDb.FillValue(rowData);
				// Nature is checked after FillValue, so the newly submitted nature decides whether
				// the department is synced.
				if (orgInDb.Nature == "事业")
				{
					// The unit's top department (SuperId null) gets the unit's new name and
					// abbreviation, and ShouldNotDefault fails if no such department exists.
					var department = db.List<Department>().FirstOrDefault(x => x.OrganiseId == orgId
																			   && x.SuperId == null)
				   .ShouldNotDefault("该事业单位不存在OrgId：{0}", orgId);
					department.Name = orgInDb.Name;
					department.Abbr = orgInDb.Abbr;
					db.Save(department);
				}
				db.Save(orgInDb);
				_msgCenter.SendMsg(this, new OgranizationInfoUpdateMsg
				{
					OrganiseId = orgInDb.Id
				});
				return orgInDb.Id;
			}
		}

		void IManageOrganiseService.DeleteOrganise(string id)
		{
			using (var db = DbFactory.Instance.GetDbContext())
			{
				var org = db.Get<Organise>(x => x.Id == id);
				if (org == null)
				{
					throw TAP.Utility.Exceptions.ExceptionManager.Instance.CreateException(
						new
						 EntityNotFoundException<Organise>(id),
						"删除机构时没有找到对应机构Id的机构");
				}
				// Deletion only sets statuses: enabled departments of the unit are disabled and no
				// rows are removed.
				var departments = db.List<Department>().Status(ModelStateEnum.Enable)
					.Where(x => x.OrganiseId == id).ToList();
				foreach (var department in departments)
				{
					department.Status = ModelStateEnum.Disable.ToFormatString();
				}
				db.For<IUserDepartmentDao>()
					.SetUserDepartmentStatus(ModelStateEnum.Disable, x => x.Person.OrganiseId == id);
				var subOrgs = db.List<Organise>().Status(ModelStateEnum.Enable).Where(x => x.SuperId == org.Id).ToList();
				foreach (var subOrg in subOrgs)
				{
					// Enabled child units are moved up under the unit's own superior, rather than
					// pointing at a disabled parent.
					subOrg.SuperId = org.SuperId;
				}
				org.Status = ModelStateEnum.Disable.ToFormatString();
				org.StatusTime = DateTime.Now;
				if (org.IsNature(OrganiseNature.XingZheng))
				{
					// For an administrative unit, the role covering all its users is removed, but
					// only if a role id is found.
					var roleId = db.For<IRoleDao>().GetRoleIdForAllOrganiseUsers(id);
					if (!string.IsNullOrEmpty(roleId))
					{
						db.For<IRoleDao>().DeleteRole(roleId);
					}
				}
				// A single SaveChanges stores the department, child-unit, unit and role changes
				// together.
				db.SaveChanges();
				_msgCenter.SendMsg(this, new OgranizationInfoUpdateMsg
				{
					OrganiseId = org.Id
				});
			}
		}

		IList<OrganiseViewModel> IManageOrganiseService.GetDescendantOrganise
			(string id, bool includeSeft)
		{
			using (var db = DbFactory.Instance.GetDbContext())
			{
				// All units are loaded, then GetDescendants walks down from id, and includeSeft
				// decides whether that unit itself is returned.
				return db.List<Organise>().GetDescendants
					  (id, includeSeft).Select(x => x.ConvertViewModel<Organise, OrganiseViewModel>()).ToList();
			}
		}

		void ISaveItemOrderService.OrderItem(string superId, string[] orderIds)
		{
			// A null or empty id list returns at once, and no message is sent.
			if (orderIds == null || !orderIds.Any())
			{
				return;
			}
			var firstOrg = organizationFullService.GetOrganization(orderIds.First());
			// The order base is the first unit's RegionCode times 100; for example, RegionCode
			// "12" gives 1200. int.Parse throws if RegionCode is null or not numeric.
			int multyple = int.Parse(firstOrg.RegionCode) * 100;
			StaticSaveItemOrder.OrderItem<Organise, string>(orderIds, multyple);
			// One update message goes out for each reordered id.
			orderIds.ForEach(x =>
			{
				_msgCenter.SendMsg(this, new OgranizationInfoUpdateMsg
				{
					OrganiseId = x
				});
			});
		}

		OrganiseViewModel IManageOrganiseService.GetRootOrganise()
		{
			using (var dbContext = DbFactory.Instance.GetDbContext())
			{
				// Takes the first enabled unit whose SuperId is "0".
				return dbContext.List<Organise>().Status(ModelStateEnum.Enable).FirstOrDefault(x => x.SuperId == "0")
					.ConvertViewModel<Organise, OrganiseViewModel>();
			}
		}

		IList<OrganiseViewModel> IManageOrganiseService.GetOrganiseWithDistrictCode(string districtCode)
		{
			using (var dbContext = DbFactory.Instance.GetDbContext())
			{
				// Status is filtered in the query, then the view models are sorted by OrderNo and
				// filtered again by GetEnable.
				return dbContext.List<Organise>().Status(ModelStateEnum.Enable).Where(x => x.RegionCode == districtCode).ToList().Select(x => x.ConvertViewModel<Organise, OrganiseViewModel>()).OrderBy(x => x.OrderNo).GetEnable().ToList();
			}
		}

		/// <summary>
		/// Both dependencies are resolved when the instance is created and are shared by every
		/// method.
		/// </summary>
		readonly IMsgCenter _msgCenter
			= DependencyContainerFactory.Resolve
				<IMsgCenter>();
		readonly IOrganizationFullService organizationFullService =
			DependencyContainerFactory.Resolve<IOrganizationFullService>();
	}
}
