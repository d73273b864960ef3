/*
 * Holds one row of the ROLES table, keyed by an int Id and linked to its Organise through
 * OrganiseId. Its explicit IOrderModel members expose the key as text and share the same OrderNo
 * value as the public property.
 */
using System.ComponentModel.DataAnnotations.Schema;
using TAP.Infrastructure.Domain;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;

namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// 角色
    /// </summary>
    public class Role : IEntity<int>, IOrderModel
    {
        #region  表名
        /// <summary>
        /// 表名
        /// </summary>
        public const string TableName = "ROLES";
        #endregion

        #region 成员列表
        /// <summary>
        /// 主键
        /// </summary>
        public int Id { get; set; }
        /// <summary>
        /// 角色姓名
        /// </summary>
        public string RoleName { get; set; }
        /// <summary>
        /// 排序号
        /// </summary>
        public int OrderNo { get; set; }
        /// <summary>
        /// 机构Id
        /// </summary>
        public string OrganiseId { get; set; }
        /// <summary>
        ///  角色类型Id
        /// </summary>
        public long? RoleTypeId { get; set; }
        /// <summary>
        ///  备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        ///  机构
        /// </summary>
        [ForeignKey("OrganiseId")]
        public virtual Organise Organise { get; set; }
        #endregion

        #region IOrderModel
        string IOrderModel.PrimaryKeyValue
        {
            // The int key becomes text for the interface, e.g. Id 42 gives "42".
            get { return this.Id.ToString(); }
        }

        int IOrderModel.OrderNo
        {
            get { return OrderNo; }
            // Writes through the interface land in the public OrderNo, so both views of the order
            // number always hold the same value.
            set { OrderNo = value; }
        }
        #endregion
    }
}
