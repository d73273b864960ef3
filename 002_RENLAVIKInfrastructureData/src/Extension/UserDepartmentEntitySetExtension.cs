/*
 * Filters user-department links by status. One overload extends a query that has not yet run, so
 * the provider applies the condition; the other takes any sequence of UserDepartment and wraps it
 * as a query, so already loaded items can be filtered the same way.
 */
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Enums;
using TAP.Persistence.Plugin4Ef;

namespace RENLAVIK.InfrastructureData.Extension
{
    public static class UserDepartmentEntitySetExtension
    {

        /// <summary>
        /// 通过状态取得对象集
        /// </summary>
        /// <param name="set">UserDepartment集</param>
        /// <param name="status"><see cref="ModelStateEnum">ModelStateEnum</see></param>
        /// <returns><see cref="UserDepartment" /></returns>
        public static IQueryable<UserDepartment> Status(this IQueryable<UserDepartment> set, ModelStateEnum status)
        {
            // Disable keeps rows whose Status is exactly "0" and Enable keeps those with "1"; any
            // other value returns the query untouched.
            switch (status)
            {
                case ModelStateEnum.Disable:
                    return set.Where(x => x.Status == "0");
                case ModelStateEnum.Enable:
                    return set.Where(x => x.Status == "1");
                default:
                    return set;
            }
        }

        /// <summary>
        /// 通过状态取得对象集
        /// </summary>
        /// <param name="set">UserDepartment集</param>
        /// <param name="status"><see cref="ModelStateEnum">ModelStateEnum</see></param>
        /// <returns><see cref="UserDepartment" /></returns>
        public static IQueryable<UserDepartment> Status(this IEnumerable<UserDepartment> set, ModelStateEnum status)
        {
            // A sequence that is not already an IQueryable is wrapped by AsQueryable, and the
            // predicate then runs in memory. An argument typed IQueryable<UserDepartment> binds to
            // the overload above, because that overload is more specific. The status mapping is
            // the same as above.
            switch (status)
            {
                case ModelStateEnum.Disable:
                    return set.AsQueryable().Where(x => x.Status == "0");
                case ModelStateEnum.Enable:
                    return set.AsQueryable().Where(x => x.Status == "1");
                default:
                    return set.AsQueryable();
            }
        }

    }
}
