/*
 * Decorates another account provider with a level-two cache. Each single-account lookup builds a
 * key from a lookup-specific prefix plus the argument and asks the cache provider for that entry,
 * passing a callback that queries the inner provider. The lookup that returns several accounts by
 * identity number goes straight to the inner provider.
 */
using System.Collections.Generic;
using RENLAVIK.InfrastructureData.Cache;
using RENLAVIK.InfrastructureData.DTO;

namespace RENLAVIK.InfrastructureData.Impl.Cache
{
    internal class CacheAccountProvider : IAccountProvider
    {
        private readonly IAccountProvider _innerAccountProvider;
        private readonly IL2WithDependencyCacheProvider _cacheProvider;

        public CacheAccountProvider(IAccountProvider innerAccountProvider, IL2WithDependencyCacheProvider cacheProvider)
        {
            _innerAccountProvider = innerAccountProvider;
            _cacheProvider = cacheProvider;
        }

        AccountDTO IAccountProvider.FindAccountByLoginId(string loginId, string orgId)
        {
            // The key leaves out orgId, so calls with the same login id and different orgIds share
            // one entry; the inner lookup ignores orgId as well, so both give the same result.
            string loginIdCacheKey = CacheKey.Prefix.AccountByLoginId + loginId;

            AccountDTO account = _cacheProvider.GetValueOrDefaultCacheL2<AccountDTO>(loginIdCacheKey, () => _innerAccountProvider.FindAccountByLoginId(loginId, orgId));

            return account;
        }

        AccountDTO IAccountProvider.FindAccount(string accountId)
        {
            // Separate prefixes per lookup keep an account id and a login id with the same text
            // from landing on one entry.
            string accountIdCacheKey = CacheKey.Prefix.AccountByAccountId + accountId;

            AccountDTO account = _cacheProvider.GetValueOrDefaultCacheL2<AccountDTO>(accountIdCacheKey, () => _innerAccountProvider.FindAccount(accountId));

            return account;
        }

        AccountDTO IAccountProvider.FindAccountByIdcd(string idcd)
        {
            string idcdCacheKey = CacheKey.Prefix.AccountByIdcd + idcd;

            AccountDTO account = _cacheProvider.GetValueOrDefaultCacheL2<AccountDTO>(idcdCacheKey, () => _innerAccountProvider.FindAccountByIdcd(idcd));

            return account;
        }

        /// <summary>
        /// 根据身份证号查找账号
        /// </summary>
        /// <param name="idcd">身份证号码</param>
        public IEnumerable<AccountDTO> FindAccountByIdcds(string idcd)
        {
            return _innerAccountProvider.FindAccountByIdcds(idcd);
        }
    }
}
