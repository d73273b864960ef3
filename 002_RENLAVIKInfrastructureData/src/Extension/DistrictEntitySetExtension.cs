/*
 * Walks the district tree in both directions through the SuperId parent link, returning loaded
 * lists, and filters district queries by status.
 */
using System.Linq;
using System.Linq.Expressions;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Enums;
using TAP.Persistence.Plugin4Ef;

namespace RENLAVIK.InfrastructureData.Extension
{
    public static class DistrictEntitySetExtension
    {

        public static System.Collections.Generic.IList<District> GetDescendants(this IEntitySet<District> set, string id, bool includeSelf = false, int level = int.MaxValue)
        {
            // The start row is matched on Id; Id and SuperId give the key and parent key.
            // includeSelf and level are forwarded unchanged, and level defaults to int.MaxValue,
            // so depth is unlimited unless given.
            return set.GetDescendants(x => x.Id == id, x => x.Id, x => x.SuperId, includeSelf, level);
        }

        public static System.Collections.Generic.IList<District> GetAncestors(this IEntitySet<District> set, string id, bool includeSelf = false, int level = int.MaxValue)
        {
            // Uses the same selectors as GetDescendants, but calls the ancestor walk toward the
            // root.
            return set.GetAncestors(x => x.Id == id, x => x.Id, x => x.SuperId, includeSelf, level);
        }

        public static IQueryable<District> Status(this IQueryable<District> set, ModelStateEnum status)
        {
            // Disable keeps Status "0", Enable keeps "1", and any other value returns the set
            // unfiltered.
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

    }
}
