/*
 * Filters people by status in two forms: one adds the condition to a database query, and the other
 * accepts any sequence of Person, including collections that are already loaded.
 */
using System.Linq;
using System.Linq.Expressions;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Enums;
using TAP.Persistence.Plugin4Ef;

namespace RENLAVIK.InfrastructureData.Extension
{
    
    public static class PersonEntitySetExtension
    {

        /// <summary>
        /// 通过状态取得对象集
        /// </summary>
        /// <param name="set">Person集</param>
        /// <param name="status"><see cref="ModelStateEnum">ModelStateEnum</see></param>
        /// <returns><see cref="Person" /></returns>
        public static IQueryable<Person> Status(this IQueryable<Person> set, ModelStateEnum status)
        {
            switch (status)
            {
                // Disable keeps Status "0" and Enable keeps "1"; any other value returns the query
                // unfiltered.
                case ModelStateEnum.Disable:
                    return set.Where(x => x.Status == "0");
                case ModelStateEnum.Enable:
                    return set.Where(x => x.Status == "1");
                default:
                    return set;
            }
        }

        /// <summary>
        /// AsQueryable wraps a sequence that is not already a query, such as a loaded Persons
        /// collection, so the filter runs in memory over its items. An argument already typed
        /// IQueryable&lt;Person&gt; binds to the overload above, because that overload is more
        /// specific.
        /// </summary>
        public static IQueryable<Person> Status(this System.Collections.Generic.IEnumerable<Person> set, ModelStateEnum status)
        {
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
