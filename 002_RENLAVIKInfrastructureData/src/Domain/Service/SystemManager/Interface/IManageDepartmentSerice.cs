/*
 * Declares department management on top of ISaveItemOrderService ordering. It covers adding,
 * modifying and deleting departments, listing them per organisation and suggesting a free code. It
 * also converts between departments and organisations and sets a department leader.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    public interface IManageDepartmentSerice : ISaveItemOrderService, ISoltetroComponent
    {
        /// <summary>
        /// Add and modify both read the department from name/value data and return a string.
        /// </summary>
        string AddDepartment(NameValueCollection data);

        string ModifyDepartment(NameValueCollection data);

        void DeleteDepartment(string id);

        IList<DepartmentViewModel> GetDepartmentsByOrganiseId(string orgId);

        /// <summary>
        /// 获取建议编码
        /// </summary>
        /// <returns>传入编码且在库中不存在则直接返回原来，否则返回一个库中不存在的建议编码</returns>
        string GetSuggestCode(string code, string orgId);

        /// <summary>
        /// 将单位转变为部门，单位下的部门对应上移动
        /// </summary>
        /// <param name="orgid"></param>
        void ChangeOrganiseIntoDepartment(NameValueCollection dept, string orgid, string superOrgId);
        /// <summary>
        /// 将部门转变为单位，部门下的子部门对应上移动
        /// </summary>
        /// <param name="deptid"></param>
        void ChangeDepartmentIntoOrganise(NameValueCollection org, string deptid, string superOrgId);


        /// <summary>
        /// uid defaults to an empty string rather than null.
        /// </summary>
        void SetLeader(string deptid, string personid,string uid="");
    }
}
