/*
 * Checks the keys of string key-value collections and removes keys from them. RequireKeys throws
 * ArgumentNullException, named after the first listed key that is missing from AllKeys.
 * ValuesNotNull first runs RequireKeys, so missing keys are reported before empty values, and then
 * throws for the first key whose value is null or empty. RemoveKeys drops the listed keys that
 * exist and ignores the rest.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.Specialized;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension
{
    using TAP.Utility;
    internal static class NameValueCollectionExtesion
    {
        public static void RequireKeys(this NameValueCollection data, IEnumerable<string> keys)
        {
            foreach (string key in keys)
            {
                if (!data.AllKeys.Contains(key))
                {
                    throw new ArgumentNullException(key, "键" + key + "不存在，请检查穿入参数");
                }
            }
        }

        public static void ValuesNotNull(this NameValueCollection data, params string[] keys)
        {
            data.RequireKeys(keys);
            foreach (string key in keys)
            {
                if (string.IsNullOrEmpty(data[key]))
                {
                    throw new ArgumentNullException(key, string.Format("键{0}对应的值为null或空字符串，请检查穿入的参数。", key));
                }
            }
        }

        public static void RemoveKeys(this NameValueCollection data, IEnumerable<string> keys)
        {
            foreach (string key in keys.Where(key => data.AllKeys.Contains(key)))
            {
                data.Remove(key);
            }
        }
    }
}
