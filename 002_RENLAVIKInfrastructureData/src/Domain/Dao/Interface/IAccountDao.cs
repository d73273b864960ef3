/*
 * Declares account data access: adding ordinary and system-manager accounts, linking an account to
 * a person, deleting either kind, changing the login id and resetting the password. SetDbContext
 * returns an IAccountDao, so binding a context can be chained with a call.
 */
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using System.Collections.Specialized;
namespace RENLAVIK.InfrastructureData.Domain.Dao.Interface
{
    interface IAccountDao : IDbContextConsumer<IAccountDao>
    {
        string AddAccount(string username, string loginid, string districtCode,NameValueCollection extends=null);

        string AddSystemManager(string districtName,string loginId,string districtCode,string password=null);

        void MapPersonAccount(string accountId,string personId);

        void DeleteAccount(string accountId, string loginId = null);

        void DeleteSystemManager(string districtCode);

        void ChangeLoginId(string accountid, string newLoginId);

        void ResetPassword(string accountid, string pwd,NameValueCollection extends=null);
    }
}
