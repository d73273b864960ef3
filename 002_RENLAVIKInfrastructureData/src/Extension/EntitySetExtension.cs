/*
 * Extension methods for IEntitySet<T> and plain IEnumerable<T> that add or remove many entities,
 * walk parent–child trees, look up one entity by id and eager-load lazy navigation properties. The
 * tree walks go one level per pass, up to a level limit. The IEntitySet versions build nested
 * queries, so each pass becomes a database query. The IEnumerable versions index the items in
 * dictionaries and stay in memory. IncludeAll uses reflection to chain one Include per lazy
 * property into a single query.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using TAP.Infrastructure.Domain;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using TAP.Persistence.Plugin4Ef;

namespace RENLAVIK.InfrastructureData.Extension
{
    /// <summary>
    /// IEnumerable扩展
    /// </summary>
    public static class EntitySetExtension
    {
        #region Add
        /// <summary>
        /// 附加实体集合
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="set"></param>
        /// <param name="data"></param>
        public static void AddRange<T>(this IEntitySet<T> set, IEnumerable<T> data) where T : class
        {
            // Each item is added one at a time through set.Add; an empty sequence leaves the set
            // unchanged.
            foreach (var t in data)
            {
                set.Add(t);
            }
        }
        #endregion

        #region Remove
        /// <summary>
        /// 移除实体集合
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="set"></param>
        /// <param name="data"></param>
        public static void RemoveRange<T>(this IEntitySet<T> set, IEnumerable<T> data) where T : class
        {
            // ToList snapshots data before any Remove runs, so a lazy sequence, such as a query
            // over this same set, is fully read before the set starts changing.
            data.ToList().ForEach(x=>set.Remove(x));
        }
        /// <summary>
        /// 移除实体集合
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="set"></param>
        /// <param name="expression"></param>
        public static void RemoveRange<T>(this IEntitySet<T> set, Expression<Func<T, bool>> expression) where T : class
        {
            // Matching entities are loaded into a list first; passing a List<T> selects the
            // IEnumerable<T> overload of RemoveRange, not this expression overload.
            var list = set.Where(expression).ToList();
            set.RemoveRange(list);
        }
        #endregion

        #region GetDescendants
        /// <summary>
        /// 获取该节点和后代
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="TKey"></typeparam>
        /// <param name="set">实体集合</param>
        /// <param name="rootSelecter">根节点</param>
        /// <param name="idSelecter"></param>
        /// <param name="superIdSelecter"></param>
        /// <param name="includeRoot">是否包括根节点</param>
        /// <param name="level">层级</param>
        /// <returns></returns>
        public static IList<T> GetDescendants<T, TKey>(
            this IEntitySet<T> set,
            Expression<Func<T, bool>> rootSelecter,
            Expression<Func<T, TKey>> idSelecter,
            Expression<Func<T, TKey>> superIdSelecter,
            bool includeRoot = false,
            int level = int.MaxValue
            )
            where T : class, IEntity<TKey>, ITreeNodeModel<TKey>
        {
            // rootId stays an unexecuted query, so it is embedded as a subquery in each later
            // query instead of being run on its own.
            var rootId = set.Where(rootSelecter).Select(idSelecter);
            var temp = set.Where(x => rootId.Contains(x.Id)).ToList();
            var data = new List<T>();
            // If no root matches, an empty list is returned whatever includeRoot and level are.
            if (!temp.Any())
            {
                return data; //空
            }
            if (includeRoot)
            {
                data.AddRange(temp);
            }
            var idsQueryable = set.Where(x => rootId.Contains(x.SuperId)).Select(idSelecter);
            // Each pass loads one generation and builds the id query for the next, so level caps
            // the generations and level 1 yields only direct children. Example: A(Id 1), B(Id 2,
            // SuperId 1), C(Id 3, SuperId 2) with root A gives [B], then [C], then an empty pass
            // breaks, returning [B, C].
            for (int i = 0; i < level; i++)
            {
                // The current query is copied into a fresh local because lambdas capture
                // variables; capturing idsQueryable itself would make the next query refer to its
                // own reassigned value.
                var queryable = idsQueryable;
                var list = set.Where(x => queryable.Contains(x.Id)).ToList();
                if (list.Count == 0) break;
                data.AddRange(list);
                // The next generation is the entities whose SuperId is among this generation's
                // ids; the query nests one level deeper each pass.
                idsQueryable = set.Where(x => queryable.Contains(x.SuperId)).Select(idSelecter);
            }
            return data;
        }
        /// <summary>
        /// 获取该节点和后代
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="TKey"></typeparam>
        /// <param name="set">实体集合</param>
        /// <param name="rootSelecter">根节点</param>
        /// <param name="idSelecter"></param>
        /// <param name="superIdSelecter"></param>
        /// <param name="includeRoot">是否包括根节点</param>
        /// <param name="level">层级</param>
        /// <returns></returns>
        public static IList<T> GetDescendants<T, TKey>(
            this IEnumerable<T> set,
            Func<T, bool> rootSelecter,
            Func<T, TKey> idSelecter,
            Func<T, TKey> superIdSelecter,
            bool includeRoot = false,
            int level = int.MaxValue
            )
        {
            var data = new List<T>();
            // temp is deferred, so Any, AddRange and the Select below each re-run rootSelecter
            // over set.
            var temp = set.Where(rootSelecter);
            if (!temp.Any())
            {
                return data; //空
            }
            if (includeRoot)
            {
                data.AddRange(temp);
            }

            var rootId = temp.Select(idSelecter);
            // Children are indexed by parent id. Null parent ids are filtered out because
            // ToDictionary throws on a null key; for value-type keys the null check is always
            // true.
            var superGroup = set.GroupBy(superIdSelecter).Where(x => x.Key != null).ToDictionary(x => x.Key);
            for (int i = 0; i < level; i++)
            {
                // Each current id is looked up in its child group, with ids that have no children
                // mapped to null and skipped. The groups are then flattened into one list, in the
                // order of the current ids.
                var children = rootId.Select(x => superGroup.ContainsKey(x) ? superGroup[x] : null).Aggregate(new List<T>(), (c, p) =>
                {
                    if (p != null) c.AddRange(p);
                    return c;
                });
                if (!children.Any())
                {
                    return data; //空
                }
                // The ids are materialized so the next pass does not re-enumerate a chain of
                // deferred Select calls.
                rootId = children.Select(idSelecter).ToList();
                data.AddRange(children);
            }
            return data;
        }
        #endregion

        #region GetAncestors
        /// <summary>
        /// 获取该节点和祖先
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="TKey"></typeparam>
        /// <param name="set">实体集合</param>
        /// <param name="rootSelecter">根节点</param>
        /// <param name="idSelecter"></param>
        /// <param name="superIdSelecter"></param>
        /// <param name="includeRoot">是否包括根节点</param>
        /// <param name="level">层级</param>
        /// <returns></returns>
        public static IList<T> GetAncestors<T, TKey>(
            this IEntitySet<T> set,
            Expression<Func<T, bool>> rootSelecter,
            Expression<Func<T, TKey>> idSelecter,
            Expression<Func<T, TKey>> superIdSelecter,
            bool includeRoot = false,
            int level = int.MaxValue
            )
            where T : class, IEntity<TKey>
        {
            // Unlike GetDescendants, the root ids are loaded into a list here, so later queries
            // carry them as constants.
            var rootId = set.Where(rootSelecter).Select(idSelecter).ToList();
            // Only the first entity with a root id is fetched, so with includeRoot just that one
            // is added even when several roots match.
            var temp = set.FirstOrDefault(x => rootId.Contains(x.Id));
            var data = new List<T>();
            if (temp == null)
            {
                return data; //空
            }
            if (includeRoot)
            {
                data.Add(temp);
            }
            // The walk starts from the roots' parent ids. Each pass loads the entities with those
            // ids and then selects their own parent ids, climbing one level per pass. It stops
            // when no parent is found or after level passes.
            var tempIds = set.Where(x => rootId.Contains(x.Id)).Select(superIdSelecter);
            for (int i = 0; i < level; i++)
            {
                // A fresh local is used for the same closure reason as in GetDescendants.
                var queryable = tempIds;
                var list = set.Where(x => queryable.Contains(x.Id)).ToList();
                if (list.Count == 0) break;
                data.AddRange(list);
                tempIds = set.Where(x => queryable.Contains(x.Id)).Select(superIdSelecter);
            }
            return data;
        }
        /// <summary>
        /// 获取该节点和祖先
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="TKey"></typeparam>
        /// <param name="set">实体集合</param>
        /// <param name="rootSelecter">根节点</param>
        /// <param name="idSelecter"></param>
        /// <param name="superIdSelecter"></param>
        /// <param name="includeRoot">是否包括根节点</param>
        /// <param name="level">层级</param>
        /// <returns></returns>
        public static IList<T> GetAncestors<T, TKey>(
            this IEnumerable<T> set,
            Func<T, bool> rootSelecter,
            Func<T, TKey> idSelecter,
            Func<T, TKey> superIdSelecter,
            bool includeRoot = false,
            int level = int.MaxValue
            )
        {
            var data = new List<T>();
            var temp = set.Where(rootSelecter);
            if (!temp.Any())
            {
                return data; //空
            }
            if (includeRoot)
            {
                data.AddRange(temp);
            }

            var tempIds = temp.Select(superIdSelecter);
            // Every item is mapped by id for direct parent lookups; ToDictionary throws if two
            // items share an id or an id is null.
            var setdic = set.ToDictionary(idSelecter);
            for (int i = 0; i < level; i++)
            {

                // Parent ids with no matching item, such as those of top-level nodes (null
                // included), are skipped. The walk stops once none remain.
                var sups = tempIds.Where(x => x != null && setdic.ContainsKey(x)).Select(x => setdic[x]).ToList();
                if (!sups.Any())
                {
                    return data; //空
                }
                // The parents' own parent ids become the next pass's keys. Example: A(1), B(2,
                // parent 1), C(3, parent 2) with root C gives [B], then [A]; A's null parent id
                // leaves nothing, so [B, A] is returned.
                tempIds = sups.Select(superIdSelecter).ToList();
                data.AddRange(sups);
            }
            return data;
        }

        #endregion

        #region Get
        /// <summary>
        /// 获取
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <typeparam name="TKey"></typeparam>
        /// <param name="set"></param>
        /// <param name="id"></param>
        /// <returns></returns>
        public static T Get<T, TKey>(this IEntitySet<T> set, TKey id)
            where T : class, IEntity<TKey>
        {
            // C# does not allow == between values of an unconstrained type parameter, so the id is
            // wrapped in a list and matched with Contains. The result is null when nothing
            // matches.
            var ids = new List<TKey>() { id };
            return set.FirstOrDefault(x=>ids.Contains(x.Id));
        }
        #endregion

        /// <summary>
        /// 马上加载所有Lazy属性
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="set"></param>
        /// <param name="ignorNames"></param>
        /// <returns></returns>
        public static IQueryable<T> IncludeAll<T>(this IEntitySet<T> set, params string[] ignorNames)
            where T : class, IEntity
        {
            // If no lazy-load properties are found, the loop never runs and the set itself is
            // returned.
            PropertyInfo[] entityPropertys = EntityExtension.GetLazyLoadPropertyInfos<T>(ignorNames);
            IQueryable<T> queryable = null;
            for (int i = 0; i < entityPropertys.Count(); i++)
            {
                //参数
                var propertyInfo = entityPropertys[i];
                // This builds x => x.Property. The non-generic Expression.Lambda infers Func<T,
                // PropertyType> as the delegate type, which matches Include's generic argument
                // once MakeGenericMethod is given the property type.
                var parameter = Expression.Parameter(typeof(T));
                var lambda = Expression.Lambda(Expression.Property(parameter, propertyInfo.Name), parameter);
                if (i == 0)
                {
                    // The first include uses the one-argument generic Include declared on
                    // IEntitySet<T> and invokes it on set itself, starting the query that later
                    // includes extend.
                    queryable = (from a in typeof(IEntitySet<T>).GetMethods()
                                  where a.Name == "Include"
                                  let b = a.GetParameters()
                                  where b.Length == 1 && b[0].ParameterType.IsGenericType
                                  select a).First().MakeGenericMethod(propertyInfo.PropertyType).Invoke(set, new object[] { lambda }) as IQueryable<T>;
                }
                else
                {
                    // Later includes go through QueryableExtensions.Include(IQueryable<T>, Expression) on
                    // the query built so far, so all navigations load in one query.
                    queryable = (from a in typeof(QueryableExtensions).GetMethods()
                                  where a.Name == "Include"
                                  let b = a.GetParameters()
                                  where b.Length == 2 && b[1].ParameterType.IsGenericType
                                  select a).First().MakeGenericMethod(typeof(T), propertyInfo.PropertyType).Invoke(null, new object[] { queryable, lambda }) as IQueryable<T>;
                }
            }
            return queryable ?? set;
        }
    }
}
