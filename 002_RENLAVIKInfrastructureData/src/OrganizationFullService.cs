/*
 * Gives one object that answers organization, department and user queries by implementing
 * IOrganizationFullService together with IOrganiseService, IDepartmentService and IUserService.
 * The constructor resolves a single IOrganizationFullService from a new Unity container, and every
 * member forwards to it with its arguments unchanged. Code that holds this object through any of
 * the four interfaces therefore reaches the same inner instance. The readonly inner reference is
 * the only state, so nothing is cached between calls.
 */
using System.Collections.Generic;
using TAP.Infrastructure.Dependency.Impl;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.PartialInterface;

namespace RENLAVIK.InfrastructureData
{
    public class OrganizationFullService : IOrganizationFullService, IOrganiseService, IDepartmentService, IUserService
    {
        private readonly IOrganizationFullService _innerService;

        public OrganizationFullService()
        {
            var container = new UnityDependencyContainer("");
            _innerService = container.Resolve<IOrganizationFullService>();
        }

        /// <summary>
        /// Returns the inner service's int unchanged, so its sign convention for ordering the two
        /// grades is whatever that service uses.
        /// </summary>
        public int CompareOrganiseGradeEnum(string gradeA, string gradeB)
        {
            return _innerService.CompareOrganiseGradeEnum(gradeA, gradeB);
        }

        public OrganiseDTO GetOrganization(string id)
        {
            return _innerService.GetOrganization(id);
        }

        /// <summary>
        /// With params, a caller may pass ids as separate arguments or as one array; either way a
        /// single array is forwarded.
        /// </summary>
        public IList<OrganiseDTO> GetOrganizations(params string[] ids)
        {
            return _innerService.GetOrganizations(ids);
        }

        public IList<OrganiseDTO> GetRelatedOrganizations(string orgId)
        {
            return _innerService.GetRelatedOrganizations(orgId);
        }

        /// <summary>
        /// The check mode is passed along untouched, so which relation is tested between the two
        /// keys depends only on the inner service.
        /// </summary>
        public TreeNodeRelationDTO<OrganiseDTO> CheckRelationShip(string keya, string keyb, TreeNodeRelationCheckMode checkMode)
        {
            return _innerService.CheckRelationShip(keya, keyb, checkMode);
        }

        public DepartmentDTO GetDepartment(string id)
        {
            return _innerService.GetDepartment(id);
        }

        public IList<DepartmentDTO> GetDepartments(params string[] ids)
        {
            return _innerService.GetDepartments(ids);
        }

        /// <summary>
        /// Unlike GetChlidrenDepartments, this method has no default level, so callers must always
        /// supply one.
        /// </summary>
        public IList<DepartmentDTO> GetOrganizationDepartments(string orgId, DepartmentKind deptKind, int level)
        {
            return _innerService.GetOrganizationDepartments(orgId, deptKind, level);
        }

        public UserDTO GetDepartmentLeader(string deptId)
        {
            return _innerService.GetDepartmentLeader(deptId);
        }

        public IList<UserDTO> GetDepartmentUsers(string deptId)
        {
            return _innerService.GetDepartmentUsers(deptId);
        }

        public IList<UserDTO> GetOrganizationUsers(string orgId)
        {
            return _innerService.GetOrganizationUsers(orgId);
        }

        public UserDTO GetUser(string id)
        {
            return _innerService.GetUser(id);
        }

        public IList<UserDTO> GetUserByPersonId(string personId)
        {
            return _innerService.GetUserByPersonId(personId);
        }

        /// <summary>
        /// The status flag is forwarded as is; this wrapper does no filtering of deleted users
        /// itself.
        /// </summary>
        public IList<UserDTO> GetUsersWithDeletedByPersonId(string personId, bool status)
        {
            return _innerService.GetUsersWithDeletedByPersonId(personId, status);
        }
        public IList<UserDTO> GetUsers(params string[] ids)
        {
            // The params array reaches the inner call as one array, so no arguments gives an empty
            // array, not null.
            return _innerService.GetUsers(ids);
        }

        public IList<UserDTO> GetUsersByPositionId(string positionId)
        {
            return _innerService.GetUsersByPositionId(positionId);
        }

        /// <summary>
        /// Level has no default here, unlike the district queries, so callers state the depth;
        /// grades still defaults to null at the call site.
        /// </summary>
        public IList<OrganiseDTO> GetAncestorOrganizations(string id, bool includeSelf, int level, string[] grades = null)
        {
            return _innerService.GetAncestorOrganizations(id, includeSelf, level, grades);
        }

        public IList<OrganiseDTO> GetChildernOrganizations(string id, bool includeSelf, int level, string[] grades = null)
        {
            return _innerService.GetChildernOrganizations(id, includeSelf, level, grades);
        }

        /// <summary>
        /// When nature is omitted, the caller's compiled call supplies
        /// OrganizationNature.Administraion as the value sent on.
        /// </summary>
        public IList<OrganiseDTO> GetOrganisationsByDistrictCode(string districtCode, OrganizationNature nature = OrganizationNature.Administraion)
        {
            return _innerService.GetOrganisationsByDistrictCode(districtCode, nature);
        }

        /// <summary>
        /// A null dateTime, the default, is forwarded as null rather than being replaced with the
        /// current time.
        /// </summary>
        public IList<UserDTO> GetEntrustUsers(string personId, System.DateTime? dateTime = null)
        {
            return _innerService.GetEntrustUsers(personId, dateTime);
        }

        public IList<UserDTO> GetUsersByAccountId(string accountid)
        {
            return _innerService.GetUsersByAccountId(accountid);
        }

        public IList<OrganiseDTO> GetRootOrganisations()
        {
            return _innerService.GetRootOrganisations();
        }

        /// <summary>
        /// Level defaults to int.MaxValue when the caller omits it.
        /// </summary>
        public IList<DepartmentDTO> GetChlidrenDepartments(string deptId, int level = int.MaxValue)
        {
            return _innerService.GetChlidrenDepartments(deptId, level);
        }

        public IList<UserDTO> GetUsersByUserId(string userId)
        {
            return _innerService.GetUsersByUserId(userId);
        }

        public IList<OrganiseDTO> GetAllOrganizations()
        {
            return _innerService.GetAllOrganizations();
        }

        /// <summary>
        /// The date is passed through with no time-zone conversion or truncation done here.
        /// </summary>
        public IList<UserDTO> GetUsersAfterCreated(System.DateTime date)
        {
            return _innerService.GetUsersAfterCreated(date);
        }
    }
}
