using RENLAVIK.InfrastructureData.Entity;
using TAP.Utility;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    /// <summary>
    /// 资源目录数据源
    /// </summary>
    public class AppResourceDataSourceViewModel: IViewModel<AppResourceDataSource, AppResourceDataSourceViewModel>
    {
        /// <summary>
        /// 编号
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 应用编码
        /// </summary>
        public string AppCode { get; set; }
        /// <summary>
        /// 目录名
        /// </summary>
        public string CatalogName { get; set; }
        /// <summary>
        /// 目录地点
        /// </summary>
        public string Location { get; set; }
        /// <summary>
        /// 取得类型，分为存储过程，程序和sql语句
        /// </summary>
        public string GetMode { get; set; }
        /// <summary>
        /// 取得方法
        /// </summary>
        public string GetMethod { get; set; }
        /// <summary>
        /// 管理类型
        /// </summary>
        public string ManageMode { get; set; }
        /// <summary>
        /// 管理页面
        /// </summary>
        public string ManagePage { get; set; }
        /// <summary>
        /// 备注信息
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 排序字段
        /// </summary>
        public int OrderNo { get; set; }
        /// <summary>
        /// 权限类型
        /// </summary>
        public string RightType { get; set; }
        /// <summary>
        /// 权限值
        /// </summary>
        public string RightValue { get; set; }
        /// <summary>
        /// 默认权限
        /// </summary>
        public string DefaultRight { get; set; }
        /// <summary>
        /// 权限名称对照集合 
        /// </summary>
        public string RightNameValue { get; set; }
        /// <summary>
        /// 是否需要流程控制
        /// </summary>
        public short? NeedFlowControl { get; set; }
        /// <summary>
        /// Filled by the same property copy as the other fields when the entity has a matching
        /// member.
        /// </summary>
        public string ShareGrade { get; set; }
        /// <summary>
        /// Implemented explicitly, so it is reached only through the IViewModel interface, as
        /// ConvertViewModel does.
        /// </summary>
        AppResourceDataSourceViewModel IViewModel<AppResourceDataSource, AppResourceDataSourceViewModel>.CreateInstance(
            AppResourceDataSource entity,
            params object[] para)
        {
            // Id is excluded from the property copy because the entity's Id type differs from the
            // string here; it is set by ToString just after.
            var viewModel = entity.Copy<AppResourceDataSource, AppResourceDataSourceViewModel>("Id");
            viewModel.Id = entity.Id.ToString();
            return viewModel;
        }
    }
}
