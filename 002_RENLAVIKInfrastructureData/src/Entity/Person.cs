using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using TAP.Infrastructure.Domain;

namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// 人模型
    /// </summary>
    public class Person : IEntity<string>
    {
        #region  表名定义
        /// <summary>
        /// 表名
        /// </summary>
        public const string TableName = "PERSON";
        /// <summary>
        /// 状态类型标识 字符串形式
        /// </summary>
        public const string StatusStringType = "D";
        #endregion

        #region  构造函数
        /// <summary>
        /// 初始化一个<see cref="Person"/>类型的新实例
        /// </summary>
        public Person()
        {
            // Starts empty so a new person can take department posts before being saved. EF may
            // replace it with a proxy collection when the entity is loaded.
            UserDepartments = new List<UserDepartment>();
        }
        #endregion
        #region  成员列表
        /// <summary>
        /// 主键
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 名称
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 关联账号
        /// </summary>
        public string UserCode { get; set; }
        /// <summary>
        /// 性别
        /// </summary>
        public string Sex { get; set; }
        /// <summary>
        /// 身份证号码
        /// </summary>
        public string Idcd { get; set; }
        /// <summary>
        /// 电话
        /// </summary>
        public string Tel { get; set; }
        /// <summary>
        /// 头像文件
        /// </summary>
        public string HeadImg { get; set; }
        /// <summary>
        /// 办公室
        /// </summary>
        public string Room { get; set; }
        /// <summary>
        /// 地址
        /// </summary>
        public string Addr { get; set; }
        /// <summary>
        /// 邮编
        /// </summary>
        public string PostCode { get; set; }
        /// <summary>
        /// 邮箱
        /// </summary>
        public string Email { get; set; }
        /// <summary>
        /// 相关机构
        /// </summary>
        public string SuperId { get; set; }
        /// <summary>
        /// 手机
        /// </summary>
        public string Mobile { get; set; }
        /// <summary>
        /// 家庭电话
        /// </summary>
        public string HouseTel { get; set; }
        /// <summary>
        /// QQ
        /// </summary>
        public string Qq { get; set; }
        /// <summary>
        /// 身份识别码
        /// </summary>
        public string IdentityKey { get; set; }
        /// <summary>
        /// IP地址
        /// </summary>
        public string Ip { get; set; }
        /// <summary>
        /// IP地址2
        /// </summary>
        public string Ip2 { get; set; }
        /// <summary>
        /// OICQ
        /// </summary>
        public string Oicq { get; set; }
        /// <summary>
        /// 职务级别
        /// </summary>
        public string DutyRank { get; set; }
        /// <summary>
        /// 状态
        /// </summary>
        public string Status { get; set; }
        /// <summary>
        /// 状态修改时间
        /// </summary>
        public DateTime? StatusTime { get; set; }
        /// <summary>
        /// 入职时间
        /// </summary>
        public DateTime? EntryTime { get; set; }
        /// <summary>
        /// 人员的部门关联 多人可能关联着相同的部门(one to many)
        /// </summary>
        public virtual ICollection<UserDepartment> UserDepartments { get; set; }
        /// <summary>
        /// 账号信息
        /// </summary>
        public string AccountId { get; set; }
        /// <summary>
        /// 账号信息(OneToOne)
        /// </summary>
        [ForeignKey("AccountId")]
        public virtual AccountInfo AccountInfo { get; set; }

        /// <summary>
        /// 机构Id(默认所在的机构)
        /// </summary>
        public string OrganiseId { get; set; }
        /// <summary>
        /// 机构(OneToOne)
        /// </summary>
        [ForeignKey("OrganiseId")]
        public virtual Organise Organise { get; set; }
        #endregion
    }
}
