/*
 * Merges per-resource permission entries into one entry per resource, so that several grants from
 * different sources collapse into a single effective set. Items are grouped by resource id; each
 * group keeps its first item's resource and a new random Id. Purviews are folded by operation tag,
 * where a non-NotSet status outranks NotSet, and any status other than NotSet or Allowed (per the
 * comments, -1, forbidden) is never overwritten.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO;
using TAP.Utility;

namespace RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.Impl
{
    class DefaultResourcePurviewComputer : IResourcePurviewComputer
    {
        #region IResourcePurviewComputer 成员

        IList<ResourcePurviewItem> IResourcePurviewComputer.Compute(IList<ResourcePurviewItem> purviewItems)
        {
            // The inner ToList only materialises the groups; group order follows the first
            // appearance of each ResId in the input.
            return purviewItems.GroupBy(x => x.RightResourceItem.ResId).ToList().Select(x => new ResourcePurviewItem()
            {
                Id = Guid.NewGuid().ToString(),
                RightResourceItem = x.First().RightResourceItem,
                Purviews = x.Select(a => a.Purviews).Aggregate(new List<PurviewItem>(), (res, p) =>
                {
                    // Example for one tag: the statuses NotSet, Allowed, NotSet, -1, Allowed in
                    // that order give Allowed, Allowed, -1, -1, so the result is -1.
                    foreach (var item in p)
                    {
                        // The accumulator gains an entry only when its tag is absent, so it holds
                        // at most one entry per tag and SingleOrDefault cannot find two.
                        var existing = res.SingleOrDefault(a => a.OperationTag == item.OperationTag);
                        if (existing == null)
                        {
                            // The first item seen for a tag is added through Copy(), and later
                            // status changes are made on that stored object.
                            res.Add(item.Copy());
                        }
                        else
                        {
                            //如果item当前状态为0
                            if (existing.Status == PurviewStatus.NotSet)
                            {
                                //使用新item状态，无论是0,1,-1
                                existing.Status = item.Status;
                            }//end if item为0

                            //如果item当前状态为1
                            else if (existing.Status == PurviewStatus.Allowed)
                            {
                                //如果item不为0，则使用.
                                if (item.Status != PurviewStatus.NotSet)
                                {
                                    // Allowed is replaced by any explicit status, which lets -1
                                    // override it; NotSet leaves it unchanged.
                                    existing.Status = item.Status;
                                }//end 如果item不为0，则使用.

                                /*如果item为0，则当前还是当前
                                如果是-1，则使用-1*/
                            }//end 如果item当前状态为1
                            /*如果item当前状态为-1*/
                        }//end s else
                    }//end while

                    // An existing status other than NotSet or Allowed falls through both branches,
                    // so once it is set it stays fixed.
                    return res;
                }).ToList()
            }).ToList();
        }
        #endregion
    }//end DefaultResourcePurviewComputer
}
