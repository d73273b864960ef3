/*
 * Gives an organisation repository a status filter, returning a query that has not yet run, so
 * callers can keep adding conditions.
 */
using System.Linq;
using System.Linq.Expressions;
using TAP.Infrastructure.Data;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Enums;

namespace RENLAVIK.InfrastructureData.Extension
{
    public static class OrganiseRepositoryExtension
    {
        /// <summary>
        /// 通过状态取得对象集
        /// </summary>
        /// <param name="set">Organise集</param>
        /// <param name="status"><see cref="ModelStateEnum">ModelStateEnum</see></param>
        /// <returns><see cref="Organise" /></returns>
        public static IQueryable<Organise> Status(this IRepository<Organise,string> set, ModelStateEnum status)
        {
            switch (status)
            {
                // Calls Find directly with the predicate, the same call that
                // RepositoryExtension.Where makes; Disable matches Status "0" and Enable matches
                // "1".
                case ModelStateEnum.Disable:
                    return set.Find(x => x.Status == "0");
                case ModelStateEnum.Enable:
                    return set.Find(x => x.Status == "1");
                // Any other status returns every organisation, unfiltered.
                default:
                    return set.AsQueryable();
            }
        }
    }
}
