/*
 * Provides two extension helpers: one checks whether any of several string selectors, applied to
 * an object, yields text containing a key; the other logs a query's SQL text and returns the same
 * query so it can stay in a LINQ chain.
 */
using System;
using System.Linq;
using static RENLAVIK.InfrastructureData.Constants;
using System.Data.Entity;
using RENLAVIK.InfrastructureData.Entity.Extensions;
using RENLAVIK.InfrastructureData.Extension;
using TAP.Infrastructure.Domain;
using System.Data.Entity.Core.Objects;
using TAP.Utility.Logger;

namespace RENLAVIK.InfrastructureData.Extension
{
    public static class CommonExtension
    {
        /// <summary>
        /// 属性字符串中是否存在某关键字
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="obj"></param>
        /// <param name="key"></param>
        /// <param name="propertys"></param>
        public static bool StringPropertyContains<T>(this T obj, string key,params Func<T, string>[] propertys)
        {
            // Null or empty selected values are skipped, so they never match; string.Contains
            // compares case-sensitively.
            return propertys.Select(pro => pro(obj)).Any(s => !String.IsNullOrEmpty(s) && s.Contains(key));
        }

        /// <summary>
        /// linq生成sql跟踪字符串
        /// </summary>
        public static IQueryable<T> LogSql<T>(this IQueryable<T> entitys)
        {
            // The direct cast throws InvalidCastException unless the query really is an
            // ObjectQuery<T>.
            LoggerManager.Debug("{0}", ((ObjectQuery<T>)entitys).ToTraceString());

            return entitys;
        }
    }
}
