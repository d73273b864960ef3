using System.ComponentModel.DataAnnotations.Schema;
using TAP.Infrastructure.Domain;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;

namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// 应用配置实体类
    /// </summary>
    public class ApplicationConfig : IEntity<int>, IOrderModel
    {
        /// <summary>
        /// 表名
        /// </summary>
        public const string TableName = "APPLICATIONCONFIG";

        /// <summary>
        /// 获取或设置 应用编码
        /// </summary>
        public string AppCode { get; set; }

        /// <summary>
        /// 获取或设置 AppKind
        /// </summary>
        public string AppKind { get; set; }

        /// <summary>
        /// 获取或设置 AppLevel
        /// </summary>
        public short? AppLevel { get; set; }

        /// <summary>
        /// 获取或设置 应用名称
        /// </summary>
        public string AppName { get; set; }

        /// <summary>
        /// 获取或设置 属性
        /// </summary>
        public string Attributes { get; set; }

        /// <summary>
        /// 获取或设置 BaseCode
        /// </summary>
        public string BaseCode { get; set; }

        /// <summary>
        /// 获取或设置 业务类型
        /// </summary>
        public string BusinessKind { get; set; }

        /// <summary>
        /// 获取或设置 应用id
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 获取或设置 数据库连接串
        /// </summary>
        public string DbName { get; set; }

        /// <summary>
        /// 获取或设置 集成模式
        /// </summary>
        public string IntegrateMode { get; set; }

        /// <summary>
        /// 获取或设置 应用排列次序
        /// </summary>
        public int OrderNo { get; set; }

        /// <summary>
        /// 获取或设置 组织编码
        /// </summary>
        public string OrgId { get; set; }

        /// <summary>
        /// 获取或设置 Remark
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 获取或设置 状态属性
        /// </summary>
        public string StateStr { get; set; }

        /// <summary>
        /// 获取或设置 WebRoot
        /// </summary>
        public string WebRoot { get; set; }

        /// <summary>
        /// 组织，一对一
        /// </summary>
        [ForeignKey("OrgId")]
        public virtual Organise Organise { get; set; }

        #region 批量排序实现

        /// <summary>
        /// Explicit IOrderModel member; the int key is turned into a string so the batch reordering
        /// code can handle keys of any type.
        /// </summary>
        string IOrderModel.PrimaryKeyValue
        {
            get { return Id.ToString(); }
        }

        /// <summary>
        /// Reads and writes OrderNo, so batch reordering changes the position that is stored.
        /// </summary>
        int IOrderModel.OrderNo
        {
            get { return OrderNo; }
            set { OrderNo = value; }
        }

        #endregion
    }
}
