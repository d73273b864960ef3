using System;
using System.ComponentModel.DataAnnotations.Schema;
using TAP.Infrastructure.Domain;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;

namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// 用户部门模型
    /// </summary>
    public class UserDepartment : IEntity<string>, IOrderModel
    {
        #region  表名定义
        /// <summary>
        /// 表名
        /// </summary>
        public const string TableName = "USERDEPARTMENT";

        /// <summary>
        /// 状态类型标识 字符串形式
        /// </summary>
        public const string StatusStringType = "D";
        #endregion

        #region  成员列表
        /// <summary>
        /// 主键
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 人员Id
        /// </summary>
        public string PersonId { get; set; }
        /// <summary>
        /// 部门Id
        /// </summary>
        public string DepartmentId { get; set; }
        /// <summary>
        /// 职务
        /// </summary>
        public string Title { get; set; }
        /// <summary>  
        /// 排序号
        /// </summary>
        public int OrderNo { get; set; }
        /// <summary>
        /// 本部门职责
        /// </summary>
        public string Duty { get; set; }
        /// <summary>
        /// 职责类型
        /// </summary>
        public string DutyType { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// 修改状态时间
        /// </summary>
        public DateTime? StatusTime { get; set; }
        /// <summary>
        ///  部门(多个人属于同一个部门)
        /// </summary>
        [ForeignKey("DepartmentId")]
        public virtual Department Department { get; set; }
        /// <summary>
        /// 人员(多个部门可能属于同一个部门)
        /// </summary>
        [ForeignKey("PersonId")]
        public virtual Person Person { get; set; }

        /// <summary>
        /// 职责排序(暂时不用)
        /// </summary>
        public int? DutyOrderNo { get; set; }

        /// <summary>
        /// 唯一标识一个人的一个部门(目前默认值为1,即人员关联部门可以多次)
        /// </summary>
        public int DefaultIdentity { get; set; }

        #region IOrderModel
        /// <summary>
        /// A null Id gives a null key.
        /// </summary>
        string IOrderModel.PrimaryKeyValue
        {
            get { return this.Id; }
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
        #endregion
    }
}
