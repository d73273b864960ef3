/*
 * Reads the right definitions of a resource data source from the database and turns permission
 * strings and ResourcePurview rows into DTOs. GetPurviews first loads the definition dictionary
 * through GetPurviewRightText, then emits one PurviewItem per defined right, so its result always
 * follows the data source's definitions rather than the tags present in the purview text.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Extension;
using TAP.Persistence;
using TAP.Utility;
using RENLAVIK.InfrastructureData.Domain.Exception;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO;
using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.Extension;

namespace RENLAVIK.InfrastructureData.Entity.Extensions
{
    /// <summary>
    /// 统一资源权限拓展类
    /// </summary>
    static internal class ResourcePurviewExtension
    {
        /// <summary>
        /// 得到数据源中的权限定义key,value
        /// </summary>
        /// <param name="datasourceid"></param>
        /// <returns>存放key和value的字典</returns>
        public static IDictionary<string, string> GetPurviewRightText(string datasourceid)
        {
            decimal sid = datasourceid.To<decimal>(default(decimal));
            // The context is disposed before returning, so the dictionary is fully built inside
            // the using block.
            using (var context = DbFactory.Instance.GetDbContext())
            {
                var dataModel = context.List<AppResourceDataSource>().Get(sid);
                if (dataModel == null)
                {
                    // A missing data source is an error, not an empty result.
                    throw new EntityNotFoundException<AppResourceDataSource>(datasourceid);
                }
                // RightNameValue is read as comma-separated key=value pairs, e.g. "r=Read,w=Write"
                // gives {r: Read, w: Write}; a repeated key makes ToDictionary throw, and a pair
                // without '=' throws on x[1].
                return dataModel.RightNameValue.Split(',').Select(x => x.Split('=')).ToDictionary(x => x[0], x => x[1]);
            }
        }

        /// <summary>
        /// 拓展方法
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static ResourceRightDTO ConvertToResourceRightItem(this ResourcePurview data)
        {
            if (data == null)
            {
                return null;
            }
            ResourceRightDTO item = data.Copy<ResourcePurview, ResourceRightDTO>();
            item.Id = data.Id;
            item.Purview = data.Purview;
            // The first character of ResId is the type and the rest is the value, e.g. "U123"
            // gives "U" and "123"; an empty ResId throws.
            item.ResourceIdType = data.ResId.Substring(0, 1);
            item.ResourceIdValue = data.ResId.Substring(1);
            item.HostId = data.HostId;
            return item;
        }

        /// <summary>
        /// 依据权限字符串得到对应权限状态数组
        /// </summary>
        /// <param name="purview"></param>
        /// <param name="dataSourceId"></param>
        /// <returns></returns>
        public static IList<PurviewItem> GetPurviews(string purview,string dataSourceId)
        {
            // The definitions are loaded before the purview string is examined, so an unknown data
            // source throws even when the purview is empty.
            IDictionary<string, string> rightDefine = GetPurviewRightText(dataSourceId);
            if (string.IsNullOrEmpty(purview))
            {
                return rightDefine.Aggregate(new List<PurviewItem>(), (c, p) =>
                {
                    c.Add(new PurviewItem() { Status = PurviewStatus.NotSet,OperationCn=rightDefine[p.Key],OperationTag=p.Key });
                    return c;
                });
            }
            else
            {
                return rightDefine.Aggregate(new List<PurviewItem>(), (c, f) =>
                {
                    var tag = f.Key;
                    // "-tag" gives -1 and a bare tag 1; a tag that is part of a longer key is read
                    // apart from it.
                    int statu = purview.GetPurviewStatus(tag, rightDefine.Keys);
                    c.Add(new PurviewItem() { OperationTag = tag, Status = statu,OperationCn=rightDefine[f.Key]});
                    return c;
                });
            }
        }
    }
}
