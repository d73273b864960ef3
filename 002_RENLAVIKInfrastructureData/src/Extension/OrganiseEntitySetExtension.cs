/*
 * Walks the organisation tree up and down through the SuperId parent link, returning loaded lists,
 * and filters organisation queries by status.
 */
using System.Linq;
using System.Linq.Expressions;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Enums;
using TAP.Persistence.Plugin4Ef;

namespace RENLAVIK.InfrastructureData.Extension
{
    public static class OrganiseEntitySetExtension
    {

        public static System.Collections.Generic.IList<Organise> GetDescendants(this IEntitySet<Organise> set, string id, bool includeSelf = false, int level = int.MaxValue)
        {
            // The start row is matched on Id, with Id and SuperId as key and parent key;
            // includeSelf and level pass through unchanged, and level defaults to int.MaxValue, so
            // depth is unlimited unless set.
            return set.GetDescendants(x => x.Id == id, x => x.Id, x => x.SuperId, includeSelf, level);
        }

        public static System.Collections.Generic.IList<Organise> GetAncestors(this IEntitySet<Organise> set, string id, bool includeSelf = false, int level = int.MaxValue)
        {
            // Uses the same selectors as GetDescendants, but calls the ancestor walk toward the
            // root.
            return set.GetAncestors(x => x.Id == id, x => x.Id, x => x.SuperId, includeSelf, level);
        }

        public static IQueryable<Organise> Status(this IQueryable<Organise> set, ModelStateEnum status)
        {
            switch (status)
            {
                // Disable keeps Status "0", Enable keeps "1", and any other value returns the set
                // unfiltered.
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
