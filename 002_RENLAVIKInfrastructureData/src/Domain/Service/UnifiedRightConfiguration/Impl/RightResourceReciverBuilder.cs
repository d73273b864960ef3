/*
 * Turns stored AppResourceDataSource rows into ready receivers. Rows are filtered by app code and
 * resource types, or selected by id, and each is mapped to a config. For each config, the
 * registered receiver whose ReceiverType equals the row's GetMode is cloned. The clone then gets
 * the row's parameters and type.
 */
using System.Collections.Generic;
using System.Linq;
using RENLAVIK.InfrastructureData.Entity;
using TAP.Persistence;
using TAP.Utility;

namespace RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.Impl
{
    /// <summary>
    /// 子系统资源想加载器构造器
    /// </summary>
    internal class RightResourceReciverBuilder : IRightResourceReciverBuilder
    {
        private readonly IDictionary<string, IRightResourceReceiver> _receiversTypeDic;

        /// <summary>
        /// 资源接收器集合
        /// </summary>
        /// <param name="receivers">资源接收器类型集合</param>
        public RightResourceReciverBuilder(IRightResourceReceiver[] receivers)
        {
            // Two registered receivers reporting the same ReceiverType make ToDictionary throw
            // ArgumentException.
            _receiversTypeDic = receivers.ToDictionary(x => x.ReceiverType, x => x);
        }

        IList<IRightResourceReceiver> IRightResourceReciverBuilder.GetRightResourceReceivers(string appCode, string[] resourceType)
        {
            return GetResourceReceiverConfig(appCode, resourceTypes: resourceType).Select(BuildReceiver).ToList();
        }

        IList<IRightResourceReceiver> IRightResourceReciverBuilder.GetRightResourceReceivers(string[] configIds)
        {
            return GetResourceReceiverConfig(configIds).Select(BuildReceiver).ToList();
        }

        private IRightResourceReceiver BuildReceiver(ResourceReceiverConfig config)
        {
            // A mode with no registered receiver throws KeyNotFoundException. Parameters are set
            // on the DeepClone result, not on the registered instance.
            var instance = _receiversTypeDic[config.ReceiverType].DeepClone();
            instance.ResourceParam = config.ReceiverParams;
            instance.ResourceType = config.ResourceType;
            return instance;
        }

        /// <summary>
        /// 前提 App的子系统正确初始，正确配置了资源获取方式，正确设置了资源分类权限
        /// </summary>
        /// <param name="appCode"></param>
        private IEnumerable<ResourceReceiverConfig> GetResourceReceiverConfig(string appCode = null , ICollection<string> resourceTypes = null)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                var configs = context.List<AppResourceDataSource>().AsQueryable();
                // A null or empty app code, or a null or empty type list, applies no filter; with
                // neither filter, every data source is returned.
                if (!string.IsNullOrEmpty(appCode))
                {
                    configs = configs.Where(x => x.AppCode == appCode);
                }
                
                if (resourceTypes != null && resourceTypes.Count > 0)
                {
                    configs = configs.Where(x => resourceTypes.Contains(x.RightType));
                }

                // Both lists are built before the context is disposed, so the caller never
                // enumerates a closed query.
                return configs.ToList().Select(MakeResourceReceiverConfig).ToList();
            }
        }

        private IEnumerable<ResourceReceiverConfig> GetResourceReceiverConfig(IList<string> configIds)
        {
            // Config ids are converted to decimals to match the Id column; a non-numeric id throws
            // FormatException.
            var ids = new List<string>(configIds).ConvertAll(new System.Converter<string, decimal>(System.Convert.ToDecimal));
            using (var context = DbFactory.Instance.GetDbContext())
            {
                return context.List<AppResourceDataSource>( x => ids.Contains(x.Id)).ToList().Select(MakeResourceReceiverConfig).ToList();
            }
        }

        private ResourceReceiverConfig MakeResourceReceiverConfig(AppResourceDataSource source)
        {
            // GetMode selects the receiver, GetMethod becomes its parameter text (a query or a
            // URL), and RightType becomes the resource type.
            return new ResourceReceiverConfig()
            {
                AppCode = source.AppCode,
                ReceiverType = source.GetMode,
                ReceiverParams = source.GetMethod,
                RightNameValue = source.RightNameValue,
                ResourceType = source.RightType
            };
        }
    }
}
