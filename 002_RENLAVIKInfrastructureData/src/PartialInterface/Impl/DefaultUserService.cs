/*
 * Turns user rows (UserDepartment records linking a person to a department) into sorted UserDTO
 * lists. Each lookup opens its own context from DbFactory and disposes it before returning. Most
 * queries keep only enabled rows, load them, convert each with ConvertToUserDTO and sort by
 * OrderNo. Several methods first gather an id set from another source (role grants, entrust
 * records, account-person mappings or recently changed persons) and then select the user rows
 * matching it. The only stored state is the purview repository, which GetUsersByPositionId alone
 * reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TAP.Infrastructure.Data;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.Extension;
using TAP.Persistence;
using TAP.Utility.Exceptions;
using RENLAVIK.InfrastructureData.Domain.Exception;

namespace RENLAVIK.InfrastructureData.PartialInterface.Impl
{
    /// <summary>
    /// default implement for department user service
    /// </summary>
    public class DefaultUserService : IUserService
    {
        /// <summary>
        /// Purview grant repository, read only by GetUsersByPositionId to map role grants to user
        /// row ids.
        /// </summary>
        private readonly IRepository<ResourcePurview, string> _resourcePurviewRepo;
        public DefaultUserService(IRepository<ResourcePurview, string> resourcePurviewRepo)
        {
            _resourcePurviewRepo = resourcePurviewRepo;

        }
        /// <summary>
        /// Returns the first enabled row in the department whose department's LeaderId equals that
        /// row's own PersonId.
        /// </summary>
        UserDTO IUserService.GetDepartmentLeader(string deptId)
        {
            using (var dbcontext = DbFactory.Instance.GetDbContext())
            {
                return dbcontext.List<UserDepartment>().IncludeAll().Status(ModelStateEnum.Enable).FirstOrDefault(x => x.DepartmentId == deptId && x.Department.LeaderId == x.PersonId).ConvertToUserDTO();
            }
        }

        IList<UserDTO> IUserService.GetDepartmentUsers(string deptId)
        {
            using (var dbcontext = DbFactory.Instance.GetDbContext())
            {
                // ToList runs the query before ConvertToUserDTO, so the conversion and the OrderNo
                // sort happen in memory on the DTOs.
                return
                    dbcontext.List<UserDepartment>().IncludeAll().Status(ModelStateEnum.Enable).Where(x => x.DepartmentId == deptId)
                    .ToList().Select(x => x.ConvertToUserDTO()).OrderBy(x => x.OrderNo).ToList();
            }
        }

        IList<UserDTO> IUserService.GetOrganizationUsers(string orgId)
        {
            using (var dbcontext = DbFactory.Instance.GetDbContext())
            {
                // Matches on the person's OrganiseId and drops rows that have no department.
                return
                   dbcontext.List<UserDepartment>().IncludeAll().Status(ModelStateEnum.Enable).Where(x => x.Person.OrganiseId == orgId && x.DepartmentId != null)
                   .ToList().Select(x => x.ConvertToUserDTO()).OrderBy(x => x.OrderNo).ToList();
            }
        }

        UserDTO IUserService.GetUser(string id)
        {
            using (var dbcontext = DbFactory.Instance.GetDbContext())
            {
                // The id here is the UserDepartment row id, not the person id.
                return dbcontext.List<UserDepartment>().IncludeAll().Status(ModelStateEnum.Enable).FirstOrDefault(x => x.Id == id).ConvertToUserDTO();
            }
        }

        IList<UserDTO> IUserService.GetUsers(params string[] ids)
        {
            using (var dbcontext = DbFactory.Instance.GetDbContext())
            {
                // An empty ids array matches nothing and yields an empty list.
                return
                  dbcontext.List<UserDepartment>().IncludeAll().Status(ModelStateEnum.Enable).Where(x => ids.Contains(x.Id))
                  .ToList().Select(x => x.ConvertToUserDTO()).OrderBy(x => x.OrderNo).ToList();
            }
        }

        IList<UserDTO> IUserService.GetUsersByPositionId(string positionId)
        {
            // The grant resource id is "ROLE:" plus the position id, e.g. position "P01" gives
            // "ROLE:P01".
            var resId = string.Format("ROLE:{0}", positionId);
            // Only grants whose host type is "USER" count, and their HostIds are deduplicated and
            // then treated as UserDepartment row ids.
            var userids = _resourcePurviewRepo.Find(x => x.ResId == resId && x.HostType == "USER").Select(x => x.HostId).Distinct().ToList();
            using (var dbcontext = DbFactory.Instance.GetDbContext())
            {
                return
                  dbcontext.List<UserDepartment>().IncludeAll().Status(ModelStateEnum.Enable).Where(x => userids.Contains(x.Id))
                  .ToList().Select(x => x.ConvertToUserDTO()).OrderBy(x => x.OrderNo).ToList();
            }
        }

        IList<UserDTO> IUserService.GetUserByPersonId(string personId)
        {
            using (var dbcontext = DbFactory.Instance.GetDbContext())
            {
                return
                  dbcontext.List<UserDepartment>().IncludeAll().Status(ModelStateEnum.Enable).Where(x => x.PersonId == personId)
                  .ToList().Select(x => x.ConvertToUserDTO()).OrderBy(x => x.OrderNo).ToList();
            }
        }

        /// <summary>
        /// When status is true, rows of any status are returned, including deleted ones. When it is
        /// false, the result matches GetUserByPersonId.
        /// </summary>
        IList<UserDTO> IUserService.GetUsersWithDeletedByPersonId(string personId, bool status)
        {
            using (var dbcontext = DbFactory.Instance.GetDbContext())
            {
                if (status)
                {
                    return
                         dbcontext.List<UserDepartment>().IncludeAll().Where(x => x.PersonId == personId)
                         .ToList().Select(x => x.ConvertToUserDTO()).OrderBy(x => x.OrderNo).ToList();
                }
                else
                {
                    return
                      dbcontext.List<UserDepartment>().IncludeAll().Status(ModelStateEnum.Enable).Where(x => x.PersonId == personId)
                      .ToList().Select(x => x.ConvertToUserDTO()).OrderBy(x => x.OrderNo).ToList();
                }
            }
        }

        /// <summary>
        /// Returns the users of the people who delegated to personId through entrust records with
        /// Status 1 that are active on the given day.
        /// </summary>
        IList<UserDTO> IUserService.GetEntrustUsers(string personId, DateTime? dateTime)
        {
            using (var dbcontext = DbFactory.Instance.GetDbContext())
            {
                //需要拿到委托情况里面的授权
                //计算授权日期
                var entrustList = dbcontext.List<EntrustInfo>(x => x.ToPersonId == personId && x.Status == 1).AsQueryable();

                if (!dateTime.HasValue)
                {
                    // With no date given, today at midnight is used.
                    dateTime = DateTime.Now.Date;
                }

                // An entrust counts when it started on or before the date and is either open-ended
                // or ends on or after it. For example, a record running from day 1 to day 10 is
                // included on day 10 but not on day 11.
                entrustList = entrustList.Where(x => (x.StartDate <= dateTime && !x.EndDate.HasValue) || (x.StartDate <= dateTime && x.EndDate.Value >= dateTime));

                // These are the delegators' person ids, which are then matched against the user
                // rows' PersonId.
                var personIds = entrustList.Select(x => x.FromPersonId).ToList();

                return
                    dbcontext.List<UserDepartment>().IncludeAll().Status(ModelStateEnum.Enable).Where(x => personIds.Contains(x.PersonId))
                    .ToList().Select(x => x.ConvertToUserDTO()).OrderBy(x => x.OrderNo).ToList();
            }
        }
        IList<UserDTO> IUserService.GetUsersByAccountId(string accountid) {
            using (var dbcontext = DbFactory.Instance.GetDbContext()) {
                // Loads the account together with its Persons so that the mappings can be walked
                // after the query.
                var model = dbcontext.List<AccountInfo>().Include(x => x.Persons).Status(ModelStateEnum.Enable).FirstOrDefault(x => x.Id == accountid);
                if (model == null) {
                    // An unknown or disabled account id throws, and the context is still disposed
                    // by the using block.
                    throw ExceptionManager.Instance.CreateException(new EntityNotFoundException<AccountInfo>(accountid, null), "没有找到对应Id的账号信息");
                }
                //拿到账号下所有的启用映射关系
                var persons = model.Persons.Status(ModelStateEnum.Enable);

                if (!persons.Any()) {
                    // The account exists but has no enabled person mapping, so the id is reported
                    // as out of range.
                    throw ExceptionManager.Instance.CreateException(new ArgumentOutOfRangeException("accountid"), $"账号Id:[{accountid}]没有找到启用的账号-用户映射");
                }

                var userids = new List<string>();
                foreach (var person in persons) {
                    // Collects the ids of each enabled person's enabled user rows. Duplicates are
                    // harmless because they only feed a Contains test.
                    userids.AddRange(person.UserDepartments.Status(ModelStateEnum.Enable).Select(x => x.Id));
                }

                // Unlike the other queries, this one does not call IncludeAll before converting.
                return
                    dbcontext.List<UserDepartment>().Status(ModelStateEnum.Enable).Where(x => userids.Contains(x.Id))
                    .ToList().Select(x => x.ConvertToUserDTO()).OrderBy(x => x.OrderNo).ToList();
            }
        }
        IList<UserDTO> IUserService.GetUsersByUserId(string userId) {
            using (var dbcontext = DbFactory.Instance.GetDbContext()) {
                //先得到当前的人员信息
                var user = dbcontext.Get<UserDepartment>(x=>x.Id == userId && x.Status == "1");
                if (user == null) {
                    // An unknown or disabled user id yields an empty list rather than an
                    // exception.
                    return new List<UserDTO>();
                }

                //通过账户ID得出当前账户下的所有用户部门表信息
                return
                    dbcontext.List<UserDepartment>().IncludeAll().Status(ModelStateEnum.Enable).Where(x => x.PersonId == user.PersonId)
                    .ToList().Select(x => x.ConvertToUserDTO()).OrderBy(x => x.OrderNo).ToList();

            }
        }

        /// <summary>
        /// Gets the users of persons with Status "1" whose StatusTime is strictly later than date.
        /// </summary>
        public IList<UserDTO> GetUsersAfterCreated(DateTime date)
        {
            using (var dbcontext = DbFactory.Instance.GetDbContext())
            {
                var personIds = dbcontext.List<Person>(x => x.StatusTime > date && x.Status == "1")
                    .Select(x => x.Id)
                    .ToList();
                if (personIds == null) return new List<UserDTO>();
                return
                    dbcontext.List<UserDepartment>().IncludeAll().Status(ModelStateEnum.Enable).Where(x => personIds.Contains(x.PersonId))
                    .ToList().Select(x => x.ConvertToUserDTO()).OrderBy(x => x.OrderNo).ToList();
            }
        }
    }
}
