/*
 * Wraps another IUserService and answers most user lookups from the L2 cache. Position, entrust,
 * created-after and include-disabled queries are delegated to the wrapped service. The core cached
 * unit is the per-organization list of enabled user-department records built in GetOrganiseUsers;
 * GetUser, the department methods and GetOrganizationUsers read from it. Per-user and per-person
 * results are cached under their own prefixed keys. Because GetUserByPersonId builds its list by
 * calling GetUser for each id, one lookup can fill several cache entries. Department records
 * themselves are read from the repository on every call.
 */
using System;
using System.Collections.Generic;
using RENLAVIK.InfrastructureData.DTO;
using System.Linq;

using RENLAVIK.InfrastructureData.Cache;
using RENLAVIK.InfrastructureData.Extension;
using TAP.Infrastructure.Data;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Enums;
using System.Data.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;

namespace RENLAVIK.InfrastructureData.PartialInterface.Impl.Cache
{
    /// <summary>
    /// 用户服务缓存
    /// </summary>
    internal class CacheUserService : IUserService
    {
        private readonly IL2WithDependencyCacheProvider _cacheProvider;
        /// <summary>
        /// The wrapped service answers the calls this class does not serve from cache.
        /// </summary>
        private readonly IUserService innerService;
        private readonly IRepository<UserDepartment, string> userdepartmentRepository;
        private readonly IRepository<Department, string> departmentRepository;

        public CacheUserService(IUserService innerService,
            IL2WithDependencyCacheProvider cacheProvider,
       IRepository<UserDepartment, string> userdepartmentRepository,
            IRepository<Department, string> departmentRepository
            )
        {
            this.innerService = innerService;
            this.userdepartmentRepository = userdepartmentRepository;
            this.departmentRepository = departmentRepository;
            _cacheProvider = cacheProvider;
        }
        UserDTO IUserService.GetDepartmentLeader(string deptId)
        {
            // The department is queried directly, not from cache, and a missing or disabled
            // department gives null.
            var dept = departmentRepository.Status(ModelStateEnum.Enable).FirstOrDefault(x => x.Id == deptId);
            if (dept == null)
            {
                return null;
            }

            // A person can hold several user-department records in one organization. Since the
            // list is sorted by OrderNo, the leader's record with the lowest OrderNo is returned.
            return GetOrganiseUsers(dept.OrganiseId).FirstOrDefault(x => x.PersonId == dept.LeaderId);
        }

        IList<UserDTO> IUserService.GetDepartmentUsers(string deptId)
        {
            var dept = departmentRepository.Status(ModelStateEnum.Enable).FirstOrDefault(x => x.Id == deptId);
            if (dept == null)
            {
                return null;
            }

            // Returns null, not an empty list, when the department is absent or disabled.
            return GetOrganiseUsers(dept.OrganiseId).Where(x => x.DepartmentId == deptId).ToList();
        }

        IList<UserDTO> IUserService.GetOrganizationUsers(string orgId)
        {
            return GetOrganiseUsers(orgId).ToList();
        }

        UserDTO IUserService.GetUser(string id)
        {
            // The key is the prefix plus the id, so each user id has its own cache entry.
            var result = _cacheProvider.GetValueOrDefaultCacheL2(CacheKey.Prefix.UserByUserId + id,
                () =>
                {
                    var userdepart = userdepartmentRepository.Status(ModelStateEnum.Enable).Include(x => x.Person).FirstOrDefault(x => x.Id == id);

                    if (userdepart == null)
                    {
                        return null;
                    }

                    var person = userdepart.Person;
                    // With no person or no organization there is no organization list to draw
                    // from, so the record is converted directly.
                    if (person == null || String.IsNullOrEmpty(userdepart.Person.OrganiseId))
                    {
                        return userdepart.ConvertToUserDTO();
                    }

                    // With an organization, the user is taken from that organization's cached
                    // list, built with IncludeAll. This also fills the organization's cache entry.
                    return GetOrganiseUsers(person.OrganiseId).FirstOrDefault(x => x.Id == id);
                });
            return result;
        }

        IList<UserDTO> IUserService.GetUsers(params string[] ids)
        {
            IUserService me = this;
            // Null or empty ids give an empty list rather than null.
            if (ids == null || !ids.Any())
                return (new List<UserDTO>());

            // Makes one GetUser call per id, in input order; an id with no enabled record yields a
            // null entry.
            return ids.Select(x => me.GetUser(x)).ToList();
        }

        IList<UserDTO> IUserService.GetUsersByPositionId(string positionId)
        {
            return innerService.GetUsersByPositionId(positionId);
        }

        /// <summary>
        /// 获取所有部门用户
        /// </summary>
        IList<UserDTO> IUserService.GetUserByPersonId(string personId)
        {
            var result = _cacheProvider.GetValueOrDefaultCacheL2(CacheKey.Prefix.PersonUsers + personId,
                () =>
                {
                    // Example: a person with enabled records "a" and "b" yields [GetUser("a"),
                    // GetUser("b")], and each of those is also cached under its own user key.
                    var ids = userdepartmentRepository.Status(ModelStateEnum.Enable)
                        .Where(x => x.PersonId == personId)
                        .Select(x => x.Id).ToArray();
                    return ((IUserService)this).GetUsers(ids);
                }
                );
            return result;
        }

        IList<UserDTO> IUserService.GetUsersWithDeletedByPersonId(string personId, bool status)
        {
            // When status is true, disabled records are included as well, so they are read by the
            // inner service; GetUser reads only enabled records.
            if (status)
            {
                return innerService.GetUsersWithDeletedByPersonId(personId, status);
            }
            else
            {
                // This branch is not cached as a whole, though each GetUser call inside it is.
                string[] ids = userdepartmentRepository.Status(ModelStateEnum.Enable)
                    .Where(x => x.PersonId == personId).Select(x => x.Id).ToArray();
                return ((IUserService)this).GetUsers(ids);
            }
        }

        IList<UserDTO> IUserService.GetEntrustUsers(string personId, DateTime? dateTime)
        {

            return innerService.GetEntrustUsers(personId, dateTime);


        }

        /// <summary>
        /// 根据AccountId获得用户信息
        /// </summary>
        IList<UserDTO> IUserService.GetUsersByAccountId(string accountid)
        {
            // There is no Status filter here, so a disabled record can still identify the person.
            // The result then holds only enabled users, via GetUserByPersonId.
            var d = userdepartmentRepository.Where(x => x.Person.AccountId == accountid).FirstOrDefault();
            if (d == null)
            {
                return new List<UserDTO>();
            }
            return ((IUserService)this).GetUserByPersonId(d.PersonId);
        }

        /// <summary>
        /// 获取组织下所有部门用户
        /// </summary>
        private IList<UserDTO> GetOrganiseUsers(string orgid)
        {

            return _cacheProvider.GetValueOrDefaultCacheL2(CacheKey.Prefix.OrganizationUsers + orgid, () =>
            {
                // ToList runs the query before Select, so ConvertToUserDTO runs in memory instead
                // of being translated by Entity Framework.
                return userdepartmentRepository.IncludeAll().Status(ModelStateEnum.Enable)
                    .Where(x => x.Person.OrganiseId == orgid).OrderBy(x => x.OrderNo).ToList().Select(x => x.ConvertToUserDTO()).ToList();
            });
        }


        IList<UserDTO> IUserService.GetUsersByUserId(string userId)
        {
            IUserService me = this;
            // The id is first turned into its person, then every enabled user record of that
            // person is returned. An unknown id gives an empty list.
            var user = me.GetUser(userId);
            if (user == null)
            {
                return new List<UserDTO>();
            }
            return me.GetUserByPersonId(user.PersonId);
        }


        public IList<UserDTO> GetUsersAfterCreated(DateTime date)
        {
            // Delegates straight to the wrapped service with no caching.
            return innerService.GetUsersAfterCreated(date);
        }
    }
}
