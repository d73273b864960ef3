/*
 * Queries departments as a tree and by status: GetDescendants walks down from one department
 * through the SuperId parent link, and Status adds a filter to a query that has not yet run.
 */
using System.Linq;
using System.Linq.Expressions;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Enums;
using TAP.Persistence.Plugin4Ef;

namespace RENLAVIK.InfrastructureData.Extension
{
    public static class DepartmentEntitySetExtension
    {

        /// <summary>
        /// 取得组织机构的后代
        /// </summary>
        /// <param name="id">组织机构Ｉｄ</param>
        /// <param name="includeSelf">是否包含自己本身</param>
        /// <param name="level">递归层数</param>
        public static System.Collections.Generic.IList<Department> GetDescendants(this IEntitySet<Department> set, string id, bool includeSelf = false, int level = int.MaxValue)
        {
            // The three selectors give the start condition (Id equals id), the row key Id and the
            // parent key SuperId; includeSelf and level are passed on unchanged, and level
            // defaults to int.MaxValue, so depth is unlimited unless a caller sets it. The result
            // is a loaded list, not a composable query.
            return set.GetDescendants(x => x.Id == id, x => x.Id, x => x.SuperId, includeSelf, level);
        }

        /// <summary>
        /// 通过状态取得对象集
        /// </summary>
        /// <param name="set">Department集</param>
        /// <param name="status"><see cref="ModelStateEnum">ModelStateEnum</see></param>
        /// <returns><see cref="Department" /></returns>
        public static IQueryable<Department> Status(this IQueryable<Department> set, ModelStateEnum status)
        {
            switch (status)
            {
                // Disable keeps Status "0" and Enable keeps Status "1"; any other value returns
                // the query unfiltered.
                case ModelStateEnum.Disable:
                    return set.Where(x => x.Status == "0");
                case ModelStateEnum.Enable:
                    return set.Where(x => x.Status == "1");
                default:
                    return set;
            }
        }

    }
}
