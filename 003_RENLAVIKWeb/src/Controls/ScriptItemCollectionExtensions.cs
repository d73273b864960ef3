/*
 * Turns a resource list into a key-to-path dictionary; LINQ's ToDictionary throws if two items
 * share a key.
 */
using System.Collections.Generic;
using System.Linq;

namespace RENLAVIK.Web.Controls
{
    public static class ScriptItemCollectionExtensions
    {
        public static IDictionary<string, string> ToDictionary(this IList<ResourceItem> scripts)
        {
            return scripts.ToDictionary(item => item.Key, item => item.Path);
        }
    }
}
