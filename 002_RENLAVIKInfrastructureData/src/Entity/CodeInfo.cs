using System.ComponentModel.DataAnnotations.Schema;
using TAP.Infrastructure.Domain;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;

namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// 代码实体类
    /// </summary>
    public class CodeInfo : IEntity<int>,IOrderModel
    {
        /// <summary>
        /// 表名
        /// </summary>
        public const string TableName = "CODES";

        /// <summary>
        /// 获取或设置 主键
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// 获取或设置 代码类型
        /// </summary>
        public string TypeName { get; set; }

        /// <summary>
        /// 获取或设置 代码名称
        /// </summary>
        public string CodeName { get; set; }

        /// <summary>
        /// 获取或设置 代码值
        /// </summary>
        public string CodeValue { get; set; }

        /// <summary>
        /// 获取或设置 排列顺序
        /// </summary>
        public int CodeOrder { get; set; }

        /// <summary>
        /// 获取或设置 上级代码
        /// </summary>
        public string SuperCode { get; set; }

        /// <summary>
        /// 获取或设置 层级
        /// </summary>
        public string Grade { get; set; }

        /// <summary>
        /// 获取或设置 标记
        /// </summary>
        public string Flag { get; set; }

        /// <summary>
        /// 获取或设置 备注
        /// </summary>
        public string Remark { get; set; }

        #region 批量排序实现

        /// <summary>
        /// The int Id is turned into a string key, for example 7 becomes "7".
        /// </summary>
        string IOrderModel.PrimaryKeyValue
        {
            get { return Id.ToString(); }
        }

        /// <summary>
        /// Maps the ordering position onto CodeOrder, so batch reordering rewrites CodeOrder.
        /// </summary>
        int IOrderModel.OrderNo
        {
            get { return CodeOrder; }
            set { CodeOrder = value; }
        }

        #endregion
    }
}
