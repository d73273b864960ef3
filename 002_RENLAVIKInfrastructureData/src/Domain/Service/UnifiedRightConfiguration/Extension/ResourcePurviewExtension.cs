/*
 * Converts between lists of permission items and compact permission strings, where tags stand side
 * by side and a '-' before a tag denies it. GetPurviewsStr writes such a string from a list. The
 * two-argument GetPurviewItems reads one back against a "tag=name,..." definition list, using
 * GetPurviewStatus to scan it. The one-argument GetPurviewItems treats each character of the
 * string as its own tag. GetInheritId returns the second ':'-separated part of a ResId.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO;
using RENLAVIK.InfrastructureData.Entity;

namespace RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.Extension
{
    /// <summary>
    /// 权限拓展方法
    /// </summary>
    internal static class ResourcePurviewExtension
    {
        /// <summary>
        /// 获取存储权限用的
        /// </summary>
        /// <param name="resourcePurview"></param>
        /// <returns></returns>
        public static string GetInheritId(this ResourcePurview resourcePurview)
        {
            // ResId must contain at least one ':' or this throws IndexOutOfRangeException; "R:5:x"
            // gives "5".
            return resourcePurview.ResId.Split(':')[1];
        }

        /// <summary>
        /// 转化为字符串
        /// </summary>
        /// <param name="items"></param>
        /// <returns></returns>
        public static string GetPurviewsStr(this IEnumerable<PurviewItem> items)
        {
            // One StringBuilder is carried through the items in list order, so the tags appear in
            // the same order as the items.
            return items.Aggregate(new StringBuilder(),
                                   (c, p) =>
                                   {
                                       // A forbidden item writes "-" plus its tag, an allowed one
                                       // writes just its tag, and a not-set item writes nothing.
                                       // For example, A allowed, B forbidden and C not set give
                                       // "A-B".
                                       c.AppendFormat("{0}{1}",
                                                          p.Status == PurviewStatus.Forbidden ? "-" : string.Empty,
                                                          p.Status == PurviewStatus.NotSet ? string.Empty : p.OperationTag);
                                       return c;
                                   }).ToString();

        }

        /// <summary>
        /// 获取自定义权限列表
        /// </summary>
        /// <param name="purview"></param>
        /// <param name="operationDicText"></param>
        /// <returns></returns>
        public static IList<PurviewItem> GetPurviewItems(this string purview, string operationDicText)
        {
            // This returns before operationDicText is parsed, so an empty purview gives an empty
            // list even when tags are defined.
            if (string.IsNullOrEmpty(purview))
            {
                return new List<PurviewItem>();
            }
            // The definition text must be "tag=name" pairs separated by commas. A repeated tag
            // makes ToDictionary throw ArgumentException, and a pair without '=' throws
            // IndexOutOfRangeException.
            var operationDic = operationDicText.Split(',').Select(x => x.Split('=')).ToDictionary(x => x[0], x => x[1]);
            // Each defined tag produces one item. For example, "A=Add,AB=AddBatch" with purview
            // "-AB" gives AB forbidden and A not set, because the scan reads "AB" as a whole.
            return operationDic
                   .Aggregate(new List<PurviewItem>(),
                              (c, f) =>
                              {
                                  var tag = f.Key;
                                  // A tag that is part of a longer tag is read apart from it.
                                  var status = purview.GetPurviewStatus(tag, operationDic.Keys);

                                  c.Add(new PurviewItem()
                                  {
                                      OperationTag = tag,
                                      Status = status,
                                      OperationCn = operationDic[f.Key]
                                  });
                                  return c;
                              });
        }

        /// <summary>
        /// The status of a tag in a purview string such as "A-B", where the tags stand side by
        /// side and a "-" before one denies it: -1 denied, 1 granted, 0 not set. At each place the
        /// longest of the defined tags is read, so a tag that is part of a longer one is not taken
        /// for it.
        /// </summary>
        public static int GetPurviewStatus(this string purview, string tag, ICollection<string> tags)
        {
            for (var i = 0; i < purview.Length;)
            {
                // A '-' applies only to the tag directly after it. In "--A" the first '-' is
                // followed by no tag, so A is read as allowed.
                var status = purview[i] == '-' ? PurviewStatus.Forbidden : PurviewStatus.Allowed;
                if (status < 0) i++;
                // The match is ordinal and therefore case-sensitive. Sorting by length lets "AB"
                // win over "A" at the same position.
                var found = tags.Where(x => purview.Substring(i).StartsWith(x, System.StringComparison.Ordinal)).OrderByDescending(x => x.Length).FirstOrDefault();
                if (found == tag) return status;
                // A position where no defined tag starts is skipped one character at a time, so
                // unknown characters do not stop the scan.
                i += string.IsNullOrEmpty(found) ? 1 : found.Length;
            }
            return PurviewStatus.NotSet;
        }

        /// <summary>
        /// 获取自定义权限列表
        /// </summary>
        /// <param name="purview"></param>
        /// <returns></returns>
        public static IList<PurviewItem> GetPurviewItems(this string purview)
        {
            // After the '-' marks are removed, each character becomes both the tag and its name. A
            // repeated character, as in "A-A", makes ToDictionary throw ArgumentException.
            var operationDic = purview.Replace("-","").ToDictionary(x => x.ToString(), x => x.ToString());
            // An empty string gives an empty dictionary, so this branch yields an empty list.
            if (string.IsNullOrEmpty(purview))
            {
                return operationDic
                    .Aggregate(new List<PurviewItem>(),
                               (c, p) =>
                                   {
                                       c.Add(new PurviewItem()
                                                 {
                                                     Status = PurviewStatus.NotSet,
                                                     OperationCn = operationDic[p.Key],
                                                     OperationTag = p.Key
                                                 });
                                       return c;
                                   });
            }
            return operationDic
                   .Aggregate(new List<PurviewItem>(),
                              (c, f) =>
                                  {
                                      var tag = f.Key;
                                      var status = PurviewStatus.NotSet;
                                      if (purview.Contains(tag))
                                      {
                                          // A tag counts as forbidden when "-" directly precedes
                                          // it anywhere in purview. For example, "A-B" gives A
                                          // allowed and B forbidden.
                                          status = purview.Contains(string.Format("-{0}", tag)) ? PurviewStatus.Forbidden : PurviewStatus.Allowed;
                                      }

                                      c.Add(new PurviewItem()
                                                {
                                                    OperationTag = tag,
                                                    Status = status,
                                                    OperationCn = operationDic[f.Key]
                                                });
                                      return c;
                                  });
        }
    }
}
