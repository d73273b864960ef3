/*
 * Rewrites the OrderNo of stored entities to follow a caller-given sequence of ids. Both methods
 * convert the string ids to TKey, load the matching entities in one query on a new context, and
 * give each entity found its number by position. They save once at the end, and ids with no
 * matching entity are skipped.
 */
using System.Collections.Generic;
using System.Linq.Expressions;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using TAP.Infrastructure.Domain;
using TAP.Persistence;
using TAP.Utility;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension
{
    using System;
    using System.Linq;

    internal static class StaticSaveItemOrder
    {
        public static void OrderItem<T, TKey>(this string[] orderIds, int orderBase = 1) 
            where T : class, IEntity<TKey>, IOrderModel
        {
            // Numbers start at orderBase + 1. With orderBase 1 and ids [a, b], a gets 2 and b gets
            // 3. A repeated id is assigned again, so its last position wins.
            var ids = orderIds.Select(k => k.To<TKey>(default(TKey))).ToList();
            using (IEfContext db = DbFactory.Instance.GetDbContext())
            {
                List<T> targets = db.List<T>(o => ids.Contains(o.Id)).ToList();
                for (int i = 0; i < orderIds.Length; i++)
                {
                    string id = orderIds[i];
                    // The lookup compares the string PrimaryKeyValue with the raw input id, not
                    // with the converted key.
                    T target = targets.FirstOrDefault(o => o.PrimaryKeyValue== id);
                    if (target != null)
                    {
                        target.OrderNo = orderBase + i + 1;
                    }
                }
                db.SaveChanges();
            }
        }

        public static void OrderItem<T, TKey>(IList<string> orderIds, IList<int> orders) where T : class, IEntity<TKey>, IOrderModel
        {
            // Ids and orders are paired by index, so unequal counts are rejected before any
            // database work.
            if (orderIds.Count != orders.Count)
            {
                throw new ArgumentOutOfRangeException(string.Format("orderids.Length:{0} != orders.Length:{1}.这两个长度必须相同", orderIds.Count, orders.Count));
            }
            var ids = orderIds.Select(k => k.To<TKey>(default(TKey))).ToList();
            using (IEfContext db = DbFactory.Instance.GetDbContext())
            {
                List<T> targets = db.List<T>(o => ids.Contains(o.Id)).ToList();
                for (int i = 0; i < orders.Count; i++)
                {
                    string id = orderIds[i];
                    T target = targets.FirstOrDefault(o => o.PrimaryKeyValue == id);
                    if (target != null)
                    {
                        target.OrderNo = orders[i];
                    }
                }
                db.SaveChanges();
            }
        }
    }
}
