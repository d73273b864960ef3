using System.ComponentModel.DataAnnotations.Schema;
using TAP.Infrastructure.Domain;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;

namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// 地区 DistricCode
    /// </summary>
    public class District : IEntity<string>, IOrderModel, ITreeNodeModel<string>
    {
        #region  状态标识符
        /// <summary>
        /// 状态类型标识 字符串形式
        /// </summary>
        public const string StatusStringType = "D";
        #endregion

        #region  表名
        /// <summary>
        /// 表名
        /// </summary>
        public const string TableName = "DISTRICT";
        #endregion

        #region 地区等级
        /// <summary>
        /// 省级
        /// </summary>
        public const string GradeSheng = "省级";
        /// <summary>
        /// 市级
        /// </summary>
        public const string GradeShi = "市级";
        /// <summary>
        /// 县级
        /// </summary>
        public const string GradeXian = "县级";
        /// <summary>
        /// 区级
        /// </summary>
        public const string GradeQu = "区级";
        /// <summary>
        /// 乡级
        /// </summary>
        public const string GradeXiang = "乡级";
        /// <summary>
        /// 村级
        /// </summary>
        public const string GradeCun = "村级";
        #endregion

        /// <summary>
        /// 主键
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 代码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 父Id
        /// </summary>
        public string SuperId { get; set; }
        /// <summary>
        ///  排序号
        /// </summary>
        public int OrderNo { get; set; }
        /// <summary>
        /// 级别
        /// </summary>
        public string Grade { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 层次码
        /// </summary>
        public string Path { get; set; }
        /// <summary>
        /// 属性
        /// </summary>
        public string Property { get; set; }
        /// <summary>
        /// 简称
        /// </summary>
        public string Abbr { get; set; }


        /// <summary>
        /// 状态
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// 状态修改时间
        /// </summary>
        public System.DateTime? StatusTime { get; set; }

        /// <summary>
        /// 海域名称
        /// </summary>
        public string Oceanic { get; set; }

        /// <summary>
        /// 政府名称
        /// </summary>
        public string Government { get; set; }

        /// <summary>
        /// 上级地区 one to one
        /// </summary>
        [ForeignKey("SuperId")]
        public virtual District SuperDistrict { get; set; }

        #region IOrderModel
        /// <summary>
        /// ToString on a string Id throws NullReferenceException when Id is null, unlike
        /// Department, which returns Id directly.
        /// </summary>
        string IOrderModel.PrimaryKeyValue
        {
            get { return this.Id.ToString(); }
        }

        /// <summary>
        /// Forwards to the public OrderNo so reordering through the interface persists.
        /// </summary>
        int IOrderModel.OrderNo
        {
            get { return OrderNo; }
            set { OrderNo = value; }
        }
        #endregion


        #region ITreeNode
        /// <summary>
        /// Explicit tree-node parent key; it reads the same SuperId that the SuperDistrict foreign
        /// key uses, so both always agree. A null SuperId marks a root district for tree building.
        /// </summary>
        string ITreeNodeModel<string>.SuperId
        {
            get { return SuperId; }
        }
        #endregion
    }
}
