/*
 * Declares role data access, public unlike the other DAO interfaces here: mapping and unmapping
 * users and roles, adding roles and positions, deleting roles and hosts, and adding or getting a
 * role tied to all users of an organisation.
 */
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using RENLAVIK.InfrastructureData.Entity;
using System.Collections.Specialized;
using RENLAVIK.InfrastructureData.Enums;
namespace RENLAVIK.InfrastructureData.Domain.Dao.Interface
{
    public interface IRoleDao : IDbContextConsumer<IRoleDao>
    {
        string MapUserRole(string userId, string roleId);

        void DeleteUserRole(string userId, string roleId);

        string AddRole(string name,NameValueCollection extends = null);
        string AddPosition(string name, string orgid, string remark=null);

        void DeleteRole(string id);

        string AddRoleForAllOrganiseUsers(string orgid);
        string GetRoleIdForAllOrganiseUsers(string orgid);
        void DeleteHost(string hostid,string hosttype);
    }
}
