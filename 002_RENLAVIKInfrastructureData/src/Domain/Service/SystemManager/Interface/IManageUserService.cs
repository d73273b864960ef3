/*
 * Declares person and user management. Lookups go by idcd, organisation, department, id and name
 * pattern. It adds, modifies and deletes persons, and saves a person together with duty records.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using TAP.Utility.Plus4MEF;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Entity;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    public interface IManageUserService : ISaveItemOrderService, ISoltetroComponent
    {
        /// <summary>
        /// Argument order is orgid then idcd here, but idcd then orgid in IdcdExists and
        /// GetUserByIdcd.
        /// </summary>
        PersonViewModel GetPersonByIdcd(string orgid,string idcd);

        bool IdcdExists(string idcd, string orgid);

        UserViewModel GetUserByIdcd(string idcd, string orgid);

        IList<UserViewModel> GetUsersByOrginaseId(string orgId);

        IList<UserViewModel> GetUsersByDepartmentId(string deptId);

        /// <summary>
        /// 获取用户信息，不含扩展信息
        /// </summary>
        /// <param name="userId"></param>
        /// <returns></returns>
        UserViewModel GetUser(string userId);

        string AddPerson(NameValueCollection data);

        string ModifyPerson(NameValueCollection data);

        IList<UserViewModel> GetUserLikeUserName(string name, string orgId);
        /// <summary>
        /// 删除用户标记
        /// </summary>
        /// <param name="personid"></param>
        /// <param name="organiseid">用户所属的组织，默认为当前用户的组织</param>
        void DeletePerson(string personid,string organiseid);
        /// <summary>
        /// Takes a typed view model and a list of duty views, unlike the name/value inputs of
        /// AddPerson and ModifyPerson.
        /// </summary>
        void ModifyPersonWitdDutys(UserViewModel person, IList<UserDepartmentView> dutys);
    }
}
