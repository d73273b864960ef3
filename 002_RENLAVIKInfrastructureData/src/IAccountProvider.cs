/*
 * Account lookups that return AccountDTO by login id scoped by orgId, by account id, or by idcd;
 * FindAccountByIdcds returns a sequence.
 */
using System.Collections.Generic;
using RENLAVIK.InfrastructureData.DTO;

namespace RENLAVIK.InfrastructureData
{
    public interface IAccountProvider
    {
        AccountDTO FindAccountByLoginId(string loginId, string orgId);

        AccountDTO FindAccount(string accountId);

        AccountDTO FindAccountByIdcd(string idcd);

        IEnumerable<AccountDTO> FindAccountByIdcds(string idcd);
    }
}
