using RENLAVIK.InfrastructureData.Entity;
using TAP.Utility;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    /// <summary>
    ///      应用资源目录
    /// </summary>
    public class AppResourceViewModel:IViewModel<AppResource,AppResourceViewModel>
    {
        /// <summary>
        /// 编码
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 目录名
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 上级编码
        /// </summary>
        public string SuperId { get; set; }
        /// <summary>
        /// 应用编码
        /// </summary>
        public string AppCode { get; set; }
        /// <summary>
        /// 描述
        /// </summary>
        public string Description { get; set; }
        /// <summary>
        /// 资源类型
        /// </summary>
        public string ResourceType { get; set; }
        /// <summary>
        /// 是否授权
        /// </summary>
        public string Authorizable { get; set; }
        /// <summary>
        /// 排序
        /// </summary>
        public int OrderNo { get; set; }
        /// <summary>
        /// Copied with no exclusions, so every property, Id included, must match between entity and
        /// view model by name and type.
        /// </summary>
        AppResourceViewModel IViewModel<AppResource, AppResourceViewModel>.CreateInstance(AppResource entity, params object[] para)
        {
            return entity.Copy<AppResource, AppResourceViewModel>();
        }

    }
}
