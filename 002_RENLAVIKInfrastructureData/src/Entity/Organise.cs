using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq;
using TAP.Infrastructure.Domain;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;

namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// 组织模型
    /// </summary>
    public class Organise : IEntity<string>, IOrderModel, ITreeNodeModel<string>
    {
        #region  表名定义
        /// <summary>
        /// 表名
        /// </summary>
        public const string TableName = "ORGANISE";
        /// <summary>
        /// 状态类型标识 字符串形式
        /// </summary>
        public const string StatusStringType = "D";
        #endregion

        #region  机构性质
        /// <summary>
        /// 事业
        /// </summary>
        public static string ShiYe = "事业";
        /// <summary>
        /// 行政
        /// </summary>
        public static string XingZheng = "行政";
        #endregion

        #region  成员列表
        /// <summary>
        /// 主键
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 编码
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
        /// 直接上级单位
        /// </summary>
        public string SuperId { get; set; }
        /// <summary>
        ///  电话
        /// </summary>
        public string Tel { get; set; }
        /// <summary>
        ///  传真
        /// </summary>
        public string Fax { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public string Addr { get; set; }
        /// <summary>
        /// 邮编
        /// </summary>
        public string PostCode { get; set; }
        /// <summary>
        /// 等级
        /// </summary>
        public string Grade { get; set; }
        /// <summary>
        /// 备注
        /// </summary>
        public string Remark { get; set; }
        /// <summary>
        ///  状态
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// 修改状态时间
        /// </summary>
        public DateTime? StatusTime { get; set; }
        /// <summary>
        /// 所属的行政机构
        /// </summary>
        public string Region { get; set; }
        /// <summary>
        /// 所在行政机构的代码
        /// </summary>
        public string RegionCode { get; set; }
        /// <summary>
        /// 所在行政机构的简称
        /// </summary>
        public string RegionAbbr { get; set; }
        /// <summary>
        /// 所在行政机构的属性
        /// </summary>
        public string RegionProperty { get; set; }
        /// <summary>
        /// 所在行政机构的级别
        /// </summary>
        public string RegionGrade { get; set; }
        /// <summary>
        /// 机构属性
        /// </summary>
        public string Prop { get; set; }
        /// <summary>
        /// 排序号
        /// </summary>
        public int OrderNo { get; set; }
        /// <summary>
        /// 机构编制
        /// </summary>
        public string OrgDiagramId { get; set; }
        /// <summary>
        /// 机构性质 行政/事业
        /// </summary>
        public string Nature { get; set; }
        /// <summary>
        ///  委派机构编码
        /// </summary>
        public string Delegation { get; set; }
        /// <summary>
        ///  被此机构代管
        /// </summary>
        public string OrgReplace { get; set; }
        /// <summary>
        /// 部门
        /// </summary>
        public virtual ICollection<Department> Departments { get; set; }
        /// <summary>
        /// 上级机构
        /// </summary>
        [ForeignKey("SuperId")]
        public virtual Organise SuperOrganise { get; set; }

        #region IOrderModel
        /// <summary>
        /// Id is returned without conversion; a null Id gives a null key.
        /// </summary>
        string IOrderModel.PrimaryKeyValue
        {
            get { return Id; }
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

        #region ITreeNodeModel
        /// <summary>
        /// Tree parent is the same SuperId the SuperOrganise foreign key uses.
        /// </summary>
        string ITreeNodeModel<string>.SuperId
        {
            get { return this.SuperId; }
        }
        #endregion
        #endregion
    }

    /// <summary>
    ///  机构扩展
    /// </summary>
    public static class OrganiseExtenstion
    {
        /// <summary>
        /// 是否是该性质的机构
        /// </summary>
        /// <param name="org">机构</param>
        /// <param name="nature">机构性质</param>
        /// <returns></returns>
        public static bool IsNature(this Organise org, OrganiseNature nature)
        {
            // Nature is compared by exact string with the ShiYe and XingZheng fields, which are
            // static and not const, so reassigning either one changes what matches. Any other enum
            // value returns false.
            return nature == OrganiseNature.XingZheng ? org.Nature == Organise.XingZheng :
                nature == OrganiseNature.ShiYe ? org.Nature == Organise.ShiYe : false;
        }
        /// <summary>
        ///  筛选机构性质
        /// </summary>
        /// <param name="orgs"></param>
        /// <param name="nature"></param>
        /// <returns></returns>
        public static IQueryable<Organise> IsNature(this IQueryable<Organise> orgs, OrganiseNature nature)
        {
            // For a nature other than the two known ones the query is returned unfiltered, not
            // empty, unlike the single-organisation overload, which returns false. The comparison
            // runs inside the query, so it is translated to SQL and compared there.
            return nature == OrganiseNature.XingZheng ? orgs.Where(org => org.Nature == Organise.XingZheng) :
               nature == OrganiseNature.ShiYe ? orgs.Where(org => org.Nature == Organise.ShiYe) : orgs;
        }
    }
}
