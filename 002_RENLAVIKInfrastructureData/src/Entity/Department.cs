using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using TAP.Infrastructure.Domain;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using RENLAVIK.InfrastructureData.Extension;
using TAP.Persistence;

namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// 部门模型
    /// </summary>
    public class Department : IEntity<string>, IOrderModel, ITreeNodeModel<string>
    {
        #region  表名定义
        /// <summary>
        /// 表名
        /// </summary>
        public const string TableName = "DEPARTMENT";

        /// <summary>
        /// 状态类型标识 字符串形式
        /// </summary>
        public const string StatusStringType = "D";

        /// <summary>
        /// 领导部门
        /// </summary>
        public const string LeadingDept = "领导部门";

        /// <summary>
        /// 业务部门
        /// </summary>
        public const string BussnessDept = "业务部门";

        /// <summary>
        /// 直属部门
        /// </summary>
        public const string SubordinateDept = "直属单位";
        #endregion

        #region  构造函数
        /// <summary>
        /// 初始化一个<see cref="Department"/>类型的新实例
        /// </summary>
        public Department()
        {
            // Starts empty so callers can add to it at once; the collection is not mapped, so it
            // is never loaded from or saved to the database and stays empty on fetched rows.
            DepartmentFunctions = new List<DepartmentFunction>();
        }
        #endregion

        #region  成员列表
        /// <summary>
        /// 主键
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 组织机构主键
        /// </summary>
        public string OrganiseId { get; set; }
        /// <summary>
        ///  排序号
        /// </summary>
        public int OrderNo { get; set; }
        /// <summary>
        ///  编码
        /// </summary>
        public string Code { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 简称
        /// </summary>
        public string Abbr { get; set; }
        /// <summary>
        /// 组件名称
        /// </summary>
        public string GroupName { get; set; }
        /// <summary>
        /// 部门类型
        /// </summary>
        public string DeptKind { get; set; }
        /// <summary>
        /// 电话
        /// </summary>
        public string Tel { get; set; }
        /// <summary>
        /// 传真
        /// </summary>
        public string Fax { get; set; }
        /// <summary>
        /// 领导Id
        /// </summary>
        public string LeaderId { get; set; }
        /// <summary>
        /// 上级人员Id
        /// </summary>
        public string ChiefId { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        /// 上级部门主键
        /// </summary>
        public string SuperId { get; set; }
        /// <summary>
        ///  状态
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// 状态修改时间
        /// </summary>
        public DateTime? StatusTime { get; set; }
        /// <summary>
        ///  所属机构
        /// </summary>
        [ForeignKey("OrganiseId")]
        public virtual Organise Organise { get; set; }
        /// <summary>
        /// 上级部门
        /// </summary>
        [ForeignKey("SuperId")]
        public virtual Department SuperDepartment { get; set; }
        /// <summary>
        /// 部门关联功能
        /// </summary>
        [NotMapped]
        public ICollection<DepartmentFunction> DepartmentFunctions { get; set; }
        /// <summary>
        /// 领导
        /// </summary>
        [NotMapped]
        public Person Leader
        {
            // Every read opens its own context and runs a query, so reading Leader in a loop costs
            // one round trip per item, and the returned Person is detached once the context is
            // disposed.
            get
            {
                using (var context = DbFactory.Instance.GetDbContext())
                {
                    // FirstOrDefault yields null when LeaderId is null or matches no person;
                    // callers must check before use.
                    return context.List<Person>().IncludeAll().FirstOrDefault(x => x.Id == LeaderId);
                }
            }
        }

        #region IOrderModel
        /// <summary>
        /// Id is already a string, so it is returned as is; a null Id gives a null key.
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
