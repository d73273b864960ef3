/*
 * Holds one script or stylesheet reference as a key and a path, classed by its ending, plus a
 * comparer that treats two items as equal when both key and path match.
 */
using System.Collections.Generic;

namespace RENLAVIK.Web.Controls
{
    public class ResourceItem
    {
        public ResourceItem(string scriptPath)
        {
            // The key is the path with ".js" and ".src" removed wherever they occur; for example,
            // "lib/a.src.js" gives "lib/a".
            string key = scriptPath.Replace(".js", "").Replace(".src", "");
            Init(key, scriptPath);
        }

        public ResourceItem(string key, string scriptPath)
        {
            Init(key, scriptPath);
        }

        private void Init(string key, string scriptPath)
        {
            Key = key;
            Path = scriptPath;
            // Anything not ending in ".js" (case-sensitive) counts as CSS, including handler URLs
            // such as "theme.axd?theme=x".
            Type = Path.EndsWith(".js") ? EnumResourceType.JavaScript : EnumResourceType.Css;
        }


        public string Key { get; set; }
        public string Path { get; set; }
        public EnumResourceType Type { get; private set; }
    }


    public class ResourceItemEqualityComparer : IEqualityComparer<ResourceItem>
    {
        public bool Equals(ResourceItem x, ResourceItem y)
        {
            return x.Key == y.Key && x.Path == y.Path;
        }

        public int GetHashCode(ResourceItem obj)
        {
            return base.GetHashCode();
        }
    }
}
