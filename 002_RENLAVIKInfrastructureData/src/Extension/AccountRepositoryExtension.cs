/*
 * Gives an account repository the same status filter as the IQueryable version, so a caller can
 * start from the repository itself; the result is an IQueryable that has not yet run.
 */
using System.Linq;
using System.Linq.Expressions;
using TAP.Infrastructure.Data;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Enums;

namespace RENLAVIK.InfrastructureData.Extension
{
    public static class AccountRepositoryExtension
    {
        /// <summary>
        /// 通过状态取得对象集
        /// </summary>
        /// <param name="set">Account集</param>
        /// <param name="status"><see cref="ModelStateEnum">ModelStateEnum</see></param>
        /// <returns><see cref="AccountInfo" /></returns>
        public static IQueryable<AccountInfo> Status(this IRepository<AccountInfo, string> set, ModelStateEnum status)
        {
            switch (status)
            {
                // Disable matches Status "0" and Enable matches "1", compared exactly; the
                // predicate stays an expression, so the query provider can apply it.
                case ModelStateEnum.Disable:
                    return set.Where(x => x.Status == "0");
                case ModelStateEnum.Enable:
                    return set.Where(x => x.Status == "1");
                // Any other status returns every account, unfiltered.
                default:
                    return set.AsQueryable();
            }
        }
    }
}
