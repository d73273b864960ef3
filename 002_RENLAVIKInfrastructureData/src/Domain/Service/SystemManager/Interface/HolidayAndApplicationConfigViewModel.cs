using RENLAVIK.InfrastructureData.Entity;
using TAP.Utility;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    /// <summary>
    ///holiday模型类
    /// </summary>
    public class HolidayViewModel : IViewModel<Holiday, HolidayViewModel>
    {
        /// <summary>
        /// The Id on the entity is a date and feeds both outputs.
        /// </summary>
        HolidayViewModel IViewModel<Holiday, HolidayViewModel>.CreateInstance(Holiday data, params object[] para)
        {
            var viewModel = data.Copy<Holiday, HolidayViewModel>("Id");
            // Id is the sortable form, e.g. 2024-03-05.
            viewModel.Id = data.Id.ToString("yyyy-MM-dd");
            // Date uses unpadded year, month, day separated by commas, e.g. 2024,3,5, for
            // consumers that build a date from three numbers.
            viewModel.Date = data.Id.ToString("yyyy,M,d");
            return viewModel;
        }
        /// <summary>
        /// 编号
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 日期
        /// </summary>
        public string Date { get; set; }
        /// <summary>
        /// 日期类型
        /// </summary>
        public string DayKind { get; set; }
    }

    /// <summary>
    /// 应用配置视图模型
    /// </summary>
    public class ApplicationConfigViewModel : IViewModel<ApplicationConfig, ApplicationConfigViewModel>
    {
        /// <summary>
        /// Id is excluded from the copy and set as text afterwards.
        /// </summary>
        ApplicationConfigViewModel IViewModel<ApplicationConfig, ApplicationConfigViewModel>.CreateInstance(ApplicationConfig entity, params object[] para)
        {
            var viewModel = entity.Copy<ApplicationConfig, ApplicationConfigViewModel>("Id");
            viewModel.Id = entity.Id.ToString();
            // OrgName is left empty, not null, when the related organisation is not loaded or
            // absent.
            viewModel.OrgName = entity.Organise != null ? entity.Organise.Name : string.Empty;
            return viewModel;
        }
        /// <summary>
        /// 编号
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// 应用代码
        /// </summary>
        public string AppCode { get; set; }

        /// <summary>
        /// 应用类别
        /// </summary>
        public string AppKind { get; set; }

        /// <summary>
        /// 部署级别
        /// </summary>
        public short? AppLevel { get; set; }

        /// <summary>
        /// 应用名称
        /// </summary>
        public string AppName { get; set; }

        /// <summary>
        /// 属性
        /// </summary>
        public string Attributes { get; set; }

        /// <summary>
        /// 基座代码
        /// </summary>
        public string BaseCode { get; set; }

        /// <summary>
        /// 业务类别
        /// </summary>
        public string BusinessKind { get; set; }

        /// <summary>
        /// 数据库名称
        /// </summary>
        public string DbName { get; set; }

        /// <summary>
        /// 集成方式
        /// </summary>
        public string IntegrateMode { get; set; }

        /// <summary>
        /// 排序号
        /// </summary>
        public int OrderNo { get; set; }

        /// <summary>
        /// 组织编号
        /// </summary>
        public string OrgId { get; set; }

        /// <summary>
        /// 组织名称
        /// </summary>
        public string OrgName { get; set; }

        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 状态
        /// </summary>
        public string StateStr { get; set; }

        /// <summary>
        /// 网站根目录
        /// </summary>
        public string WebRoot { get; set; }
    }
}
