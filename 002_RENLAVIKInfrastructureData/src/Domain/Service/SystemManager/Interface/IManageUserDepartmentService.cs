/*
 * Declares management of person-department records: listing enabled ones for a person, adding,
 * modifying and deleting, plus ordering through ISaveItemOrderService.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    public interface IManageUserDepartmentService : ISaveItemOrderService, ISoltetroComponent
    {
        IList<UserDepartmentView> GetEnableUserDeparmentByPersonId(string personId);

        void DeleteUserDepartment(string id);

        string AddUserDepartment(NameValueCollection data);

        string ModifyUserDepartment(NameValueCollection data);
    }
}
