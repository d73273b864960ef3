/*
 * Lets an IRepository be queried with LINQ-style calls. AsQueryable and Where both go through the
 * repository's Find, while Include and IncludeAll start from AsQueryable and add Entity Framework
 * eager loading; IncludeAll builds one Include call per property through reflection.
 */
using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Data.Entity;
using TAP.Infrastructure.Data;
using TAP.Infrastructure.Domain;

namespace RENLAVIK.InfrastructureData.Extension
{
    public static class RepositoryExtension
    {

        public static IQueryable<T> AsQueryable<T, TId>(this IRepository<T, TId> set) where T : class, IEntity<TId>
        {
            // Find with an always-true predicate gives an unfiltered query over the whole
            // repository, and both Include methods below start from it.
            return set.Find(x => true);
        }

        /// <summary>
        /// 查询
        /// </summary>
        /// <param name="set">仓储</param>
        /// <param name="whereExpresstion">查询条件</param>
        /// <returns>list</returns>
        public static IQueryable<T> Where<T, TId>(this IRepository<T, TId> set, Expression<Func<T, bool>> whereExpresstion)
             where T : class, IEntity<TId>
        {
            // Exposes Find under the LINQ name, so filtering a repository reads the same as
            // filtering a query.
            return set.Find(whereExpresstion);
        }

        /// <summary>
        /// 级联属性
        /// </summary>
        /// <typeparam name="TProper">类型</typeparam>
        /// <param name="set">仓储</param>
        /// <param name="incluedExpression">集联条件</param>
        /// <returns>list</returns>
        public static IQueryable<T> Include<T, TId, TProper>(this IRepository<T, TId> set, Expression<Func<T, TProper>> incluedExpression)
            where T : class, IEntity<TId>
        {
            // Eager-loads one navigation through Entity Framework's Include on the full,
            // unfiltered query; any filtering has to be added to the result afterwards.
            return set.AsQueryable().Include(incluedExpression);
        }

        /// <summary>
        /// 加载全部的延迟加载成员
        /// </summary>
        /// <param name="ignorNames">忽略名称的属性</param>
        /// <returns></returns>
        public static IQueryable<T> IncludeAll<T, TId>(this IRepository<T, TId> set, params string[] ignorNames)
            where T : class, IEntity<TId>
        {
            // The property list comes from EntityExtension.GetLazyLoadPropertyInfos, with
            // ignorNames passed along; the loop reads it by index.
            var propertyInfoList = EntityExtension.GetLazyLoadPropertyInfos<T>(ignorNames);
            var queryable = set.AsQueryable();
            for (int i = 0; i < propertyInfoList.Count(); i++)
            {
                var pi = propertyInfoList[i];
                // Builds x => x.Property at runtime, because each property has its own type and
                // the generic Include needs that type as TProperty.
                var parameter = Expression.Parameter(typeof(T));
                var lambdaExpression = Expression.Lambda(Expression.Property(parameter, pi.Name), parameter);
                // Picks the Include overload with two parameters whose second parameter type is
                // generic, which is the expression overload and not the string-path one; First
                // throws if no method matches.
                var includeMethod = typeof(QueryableExtensions)
                    .GetMethods()
                    .First(x =>
                    {
                        if (x.Name != "Include") return false;
                        var par = x.GetParameters();
                        return par.Length == 2 && par[1].ParameterType.IsGenericType;
                    })
                    .MakeGenericMethod(typeof(T), pi.PropertyType);

                // The method is static, so it is invoked with a null target. Each pass wraps the
                // previous query, so the includes accumulate; for AccountInfo, a list holding
                // AccountPrivate and Persons would give Include(Include(all, x =>
                // x.AccountPrivate), x => x.Persons).
                queryable = includeMethod.Invoke(null, new object[] { queryable, lambdaExpression }) as IQueryable<T>;
            }
            // With an empty property list, this is the plain unfiltered query from AsQueryable.
            return queryable;
        }
    }
}
