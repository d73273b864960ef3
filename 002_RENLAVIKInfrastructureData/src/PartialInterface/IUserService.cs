/*
 * Declares read access to users as UserDTO. Users can be fetched by id or ids, as a department
 * leader, or by organisation, department, position, person, account or user id. Entrusted users
 * and users created after a date are also available.
 */
using System;
using System.Collections.Generic;

using Entity = RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.DTO;

namespace RENLAVIK.InfrastructureData.PartialInterface
{
    public interface IUserService
    {
        UserDTO GetUser(string id);

        IList<UserDTO> GetUsers(params string[] ids);

        /// <summary>
        /// Returns a single UserDTO, where the other queries return lists.
        /// </summary>
        UserDTO GetDepartmentLeader(string deptId);

        IList<UserDTO> GetOrganizationUsers(string orgId);

        IList<UserDTO> GetDepartmentUsers(string deptId);

        IList<UserDTO> GetUsersByPositionId(string positionId);

        /// <summary>
        /// Returns a list, so one person id can map to several users.
        /// </summary>
        IList<UserDTO> GetUserByPersonId(string personId);

        /// <summary>
        /// 通过人员id，获取该人员不同登录状态下的登录账户
        /// </summary>
        /// <param name="personId"></param>
        /// <param name="status">true 获取正常的账户，false 获取注销的账户</param>
        /// <returns></returns>
        IList<UserDTO> GetUsersWithDeletedByPersonId(string personId, bool status);

        /// <summary>
        /// dateTime is optional and defaults to null.
        /// </summary>
        IList<UserDTO> GetEntrustUsers(string personId, DateTime? dateTime = null);

        IList<UserDTO> GetUsersByAccountId(string accountid);

        IList<UserDTO> GetUsersByUserId(string userId);

        /// <summary>
        /// 获取指定时间后加入的用户，默认为未被逻辑删除的用户
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        IList<UserDTO> GetUsersAfterCreated(DateTime date);

    }

}
