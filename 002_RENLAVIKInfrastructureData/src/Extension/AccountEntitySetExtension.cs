/*
 * Narrows an account query by a ModelStateEnum value, adding a condition on the string Status
 * column to the IQueryable without running it, so the caller can keep composing the query.
 */
using System.Linq;
using System.Linq.Expressions;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Enums;
using TAP.Persistence.Plugin4Ef;

namespace RENLAVIK.InfrastructureData.Extension
{
    public static class AccountEntitySetExtension
    {

        /// <summary>
        /// 通过状态取得对象集
        /// </summary>
        /// <param name="set">Account集</param>
        /// <param name="status"><see cref="ModelStateEnum">ModelStateEnum</see></param>
        /// <returns><see cref="AccountInfo" /></returns>
        public static IQueryable<AccountInfo> Status(this IQueryable<AccountInfo> set, ModelStateEnum status)
        {
            switch (status)
            {
                // Disable keeps only accounts whose Status is exactly "0", and Enable keeps only
                // those whose Status is exactly "1"; any other stored value matches neither case.
                case ModelStateEnum.Disable:
                    return set.Where(x => x.Status == "0");
                case ModelStateEnum.Enable:
                    return set.Where(x => x.Status == "1");
                // Any other enum value returns the input query unchanged, with no status filter.
                default:
                    return set;
            }
        }

    }
}
