using TAP.Infrastructure.Domain;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;

namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// 编码类型
    /// </summary>
    public class CodeType : IEntity<decimal>, IOrderModel
    {
        #region  表名定义
        /// <summary>
        /// 表名
        /// </summary>
        public const string TableName = "CODETYPE";
        #endregion

        #region  成员列表
        /// <summary>
        /// 主键
        /// </summary>
        public decimal Id { get; set; }
        /// <summary>
        /// 编码类型名称
        /// </summary>
        public string TypeName { get; set; }
        /// <summary>
        /// 排序号
        /// </summary>
        public int OrderNo { get; set; }
        /// <summary>
        /// 种类
        /// </summary>
        public string Kind { get; set; }
        /// <summary>
        ///  标志
        /// </summary>
        public string Flag { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        ///  产品代码
        /// </summary>
        public string AppCode { get; set; }

        #region IOrderModel
        /// <summary>
        /// The order key is exposed as a string, so the decimal Id is turned into text; ordering
        /// code compares keys as strings, not as numbers.
        /// </summary>
        string IOrderModel.PrimaryKeyValue
        {
            get { return this.Id.ToString(); }
        }

        /// <summary>
        /// Explicit implementation forwards to the public OrderNo, so writes through IOrderModel
        /// change the persisted column.
        /// </summary>
        int IOrderModel.OrderNo
        {
            get { return OrderNo; }
            set { OrderNo = value; }
        }
        #endregion

        #endregion
    }
}
