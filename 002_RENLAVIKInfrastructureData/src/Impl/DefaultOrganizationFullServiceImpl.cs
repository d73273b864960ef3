/*
 * Combines organisation, department and user lookups behind one IOrganizationFullService object by
 * forwarding every call to one of three services passed to the constructor. Each member is a
 * one-line pass-through: its arguments go unchanged to the matching method on the stored service,
 * and that method's return value, null result or exception comes back unchanged, so all behaviour
 * lives in the injected services. No state beyond the three references is kept, so once the object
 * is built its members can be called in any order. Most members are explicit interface
 * implementations, reachable only through an interface-typed reference; GetAllOrganizations is the
 * public exception.
 */
using System;
using System.Collections.Generic;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.PartialInterface;

namespace RENLAVIK.InfrastructureData.Impl
{
    /// <summary>
    /// 默认基础数据服务实现完整接口实现类
    /// </summary>
    public class DefaultOrganizationFullServiceImpl : IOrganizationFullService
    {
        #region "依赖注入"
        /// <summary>
        /// Receives every organisation call: grade comparison, lookups, and the ancestor, child,
        /// related, root and district queries.
        /// </summary>
        private readonly IOrganiseService OrganiseService;
        /// <summary>
        /// Receives every user call, including the entrust, account and created-after queries.
        /// </summary>
        private readonly IUserService UserService;
        /// <summary>
        /// Receives the department lookups and the child-department queries.
        /// </summary>
        private readonly IDepartmentService DepartmentService;
        /// <summary>
        /// 构造器
        /// </summary>
        public DefaultOrganizationFullServiceImpl(IOrganiseService orgService, IUserService userService, IDepartmentService deptService)
        {
            // Arguments are stored as given with no null check, so a null service shows up only
            // when a member that forwards to it is called.
            OrganiseService = orgService;
            UserService = userService;
            DepartmentService = deptService;
        }        
     
        /// <summary>
        /// The comparison is done entirely by the organise service, and its integer is returned as
        /// is.
        /// </summary>
        int IOrganiseService.CompareOrganiseGradeEnum(string gradeA, string gradeB)
        {
            return OrganiseService.CompareOrganiseGradeEnum(gradeA, gradeB);
        }

        OrganiseDTO IOrganiseService.GetOrganization(string id)
        {
            
            return OrganiseService.GetOrganization(id);
        }

        /// <summary>
        /// The params array is passed on as the same array, so a call with no ids forwards an empty
        /// array.
        /// </summary>
        IList<OrganiseDTO> IOrganiseService.GetOrganizations(params string[] ids)
        {
            return OrganiseService.GetOrganizations(ids);
        }


        /// <summary>
        /// deptKind and level go through untouched, and the department service decides how they
        /// filter.
        /// </summary>
        IList<DepartmentDTO> IDepartmentService.GetOrganizationDepartments(string organiseId, DepartmentKind deptKind,int level)
        {
            return DepartmentService.GetOrganizationDepartments(organiseId, deptKind, level);
        }

        DepartmentDTO IDepartmentService.GetDepartment(string id)
        {
            return DepartmentService.GetDepartment(id);
        }

        IList<DepartmentDTO> IDepartmentService.GetDepartments(params string[] ids)
        {
            return DepartmentService.GetDepartments(ids);
        }

        IList<UserDTO> IUserService.GetUserByPersonId(string personId)
        {
            return UserService.GetUserByPersonId(personId);
        }

        IList<UserDTO> IUserService.GetUsersWithDeletedByPersonId(string personId, bool status)
        {
            return UserService.GetUsersWithDeletedByPersonId(personId, status);
        }

        IList<UserDTO> IUserService.GetOrganizationUsers(string organizationId)
        {
            return UserService.GetOrganizationUsers(organizationId);
        }

        UserDTO IUserService.GetDepartmentLeader(string departmentId)
        {
            return UserService.GetDepartmentLeader(departmentId);
        }

        UserDTO IUserService.GetUser(string id)
        {
            return UserService.GetUser(id);
        }

        IList<UserDTO> IUserService.GetUsers(params string[] ids)
        {
            return UserService.GetUsers(ids);
        }

        IList<UserDTO> IUserService.GetDepartmentUsers(string deptId)
        {
            return UserService.GetDepartmentUsers(deptId);
        }

        IList<UserDTO> IUserService.GetUsersByPositionId(string positionId)
        {
            return UserService.GetUsersByPositionId(positionId);
        }

        IList<OrganiseDTO> IOrganiseService.GetRelatedOrganizations(string orgId)
        {
            return OrganiseService.GetRelatedOrganizations(orgId);
        }

        /// <summary>
        /// includeSelf, level and the grades array all reach the organise service unchanged,
        /// including a null grades array.
        /// </summary>
        IList<OrganiseDTO> IOrganiseService.GetAncestorOrganizations(string id, bool includeSelf, int level, string[] grades)
        {
            return OrganiseService.GetAncestorOrganizations(id, includeSelf, level, grades);
        }

        IList<OrganiseDTO> IOrganiseService.GetChildernOrganizations(string id, bool includeSelf, int level, string[] grades)
        {
            return OrganiseService.GetChildernOrganizations(id, includeSelf, level, grades);
        }

        /// <summary>
        /// A null dateTime is forwarded as null, and the user service decides what it means.
        /// </summary>
        IList<UserDTO> IUserService.GetEntrustUsers(string personId, DateTime? dateTime)
        {
            return UserService.GetEntrustUsers(personId, dateTime);
        }
        IList<UserDTO> IUserService.GetUsersByAccountId(string accountid)
        {
            return UserService.GetUsersByAccountId(accountid);
        }


        IList<OrganiseDTO> IOrganiseService.GetOrganisationsByDistrictCode(string districtCode, OrganizationNature nature)
        {
            return OrganiseService.GetOrganisationsByDistrictCode(districtCode, nature);
        }

        TreeNodeRelationDTO<OrganiseDTO> IOrganiseService.CheckRelationShip(string keya, string keyb, TreeNodeRelationCheckMode checkMode)
        {
            return OrganiseService.CheckRelationShip(keya, keyb, checkMode);
        }

        /// <summary>
        /// Being public, this member can be called directly on the class as well as through the
        /// interface.
        /// </summary>
        public IList<OrganiseDTO> GetAllOrganizations()
        {
            return OrganiseService.GetAllOrganizations();
        }

        IList<OrganiseDTO> IOrganiseService.GetRootOrganisations()
        {
            return OrganiseService.GetRootOrganisations();
        }

        IList<DepartmentDTO> IDepartmentService.GetChlidrenDepartments(string deptId, int level)
        {
            return DepartmentService.GetChlidrenDepartments(deptId, level);
        }

        IList<UserDTO> IUserService.GetUsersByUserId(string userId)
        {
            return UserService.GetUsersByUserId(userId);
        }


        /// <summary>
        /// The date is forwarded with its time part intact, because no truncation happens here.
        /// </summary>
        IList<UserDTO> IUserService.GetUsersAfterCreated(DateTime date)
        {
            return UserService.GetUsersAfterCreated(date);
        }
        #endregion
    }
}
