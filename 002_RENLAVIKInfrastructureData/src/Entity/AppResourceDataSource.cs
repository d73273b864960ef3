using System.ComponentModel.DataAnnotations.Schema;
using TAP.Infrastructure.Domain;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;

namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// Application resource record with a decimal key that also supports batch reordering.
    /// </summary>
    public class AppResourceDataSource : IEntity<decimal>, IOrderModel
    {
        /// <summary>
        /// 表名
        /// </summary>
        public const string TableName = "APPLICATIONRESOURCE";

        /// <summary>
        /// 获取或设置 资源ID
        /// </summary>
        public decimal Id { get; set; }

        /// <summary>
        /// 获取或设置 应用编码
        /// </summary>
        public string AppCode { get; set; }

        /// <summary>
        /// 获取或设置 资源名称
        /// </summary>
        public string CatalogName { get; set; }

        /// <summary>
        /// 获取或设置 访问路径
        /// </summary>
        public string Location { get; set; }

        /// <summary>
        /// 获取或设置 获取方式
        /// </summary>
        public string GetMode { get; set; }

        /// <summary>
        /// 获取或设置 获取方法
        /// </summary>
        public string GetMethod { get; set; }

        /// <summary>
        /// 获取或设置 管理方式
        /// </summary>
        public string ManageMode { get; set; }

        /// <summary>
        /// 获取或设置 管理界面
        /// </summary>
        public string ManagePage { get; set; }

        /// <summary>
        /// 获取或设置 描述
        /// </summary>
        public string Remark { get; set; }

        /// <summary>
        /// 获取或设置 排列次序
        /// </summary>
        public int OrderNo { get; set; }

        /// <summary>
        /// 获取或设置 RightType
        /// </summary>
        public string RightType { get; set; }

        /// <summary>
        /// 获取或设置 RightValue
        /// </summary>
        public string RightValue { get; set; }

        /// <summary>
        /// 获取或设置 默认授权
        /// </summary>
        public string DefaultRight { get; set; }

        /// <summary>
        /// 获取或设置 资源权限
        /// </summary>
        public string RightNameValue { get; set; }

        /// <summary>
        /// 获取或设置 是否需要流程控制（0.不需要；1.需要）
        /// </summary>
        public short? NeedFlowControl { get; set; }

        /// <summary>
        /// 获取或设置 共享级别[1.人员帐号个人共享；2.组织帐号共享；3.组织全体人员共享；4.全域公共共享]
        /// </summary>
        public string ShareGrade { get; set; }

        #region 批量排序实现

        /// <summary>
        /// The decimal Id is turned into a string key, for example 12.0 becomes "12.0".
        /// </summary>
        string IOrderModel.PrimaryKeyValue
        {
            get { return Id.ToString(); }
        }

        /// <summary>
        /// Reads and writes OrderNo, so batch reordering changes the stored order.
        /// </summary>
        int IOrderModel.OrderNo
        {
            get { return OrderNo; }
            set { OrderNo = value; }
        }

        #endregion
    }
}
