/*
 * Gives a department repository the same status filter as the IQueryable version, returning a
 * query that is not yet executed, so the caller can add further conditions.
 */
using System.Linq;
using System.Linq.Expressions;
using TAP.Infrastructure.Data;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Enums;

namespace RENLAVIK.InfrastructureData.Extension
{
    public static class DepartmentRepositoryExtension
    {

        /// <summary>
        /// 通过状态取得对象集
        /// </summary>
        /// <param name="set">Department集</param>
        /// <param name="status"><see cref="ModelStateEnum">ModelStateEnum</see></param>
        /// <returns><see cref="Department" /></returns>
        public static IQueryable<Department> Status(this IRepository<Department, string> set, ModelStateEnum status)
        {
            switch (status)
            {
                // Disable matches Status "0" and Enable matches "1", compared exactly; the
                // predicate stays an expression for the query provider.
                case ModelStateEnum.Disable:
                    return set.Where(x => x.Status == "0");
                case ModelStateEnum.Enable:
                    return set.Where(x => x.Status == "1");
                // Any other status returns every department, unfiltered.
                default:
                    return set.AsQueryable();
            }
        }
    }
}
