using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using TAP.Infrastructure.Domain;
using System.ComponentModel.DataAnnotations.Schema;

namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// 类名：AccountInfo
    /// 属性描述：帐号
    /// </summary>
    public class AccountInfo : IEntity<string>
    {
        /// <summary>
        /// Starts Persons as an empty list so new accounts can add people before they are saved.
        /// </summary>
        public AccountInfo()
        {
            Persons = new List<Person>();
        }

        /// <summary>
        /// 帐号保存的为字符类型值,"A"为可用，"D"为禁用
        /// </summary>
        public const string StatusStringType = "D";

        /// <summary>
        /// 表名
        /// </summary>
        public const string TableName = "ACCOUNT";

        /// <summary>
        /// 取得或设置主键
        /// </summary>	
        public string Id { get; set; }

        /// <summary>
        /// 取得或设置帐号名称
        /// </summary>
        public string AccountName { get; set; }

        /// <summary>
        /// 取得或设置帐号状态（"1":“正常”,"2":“冻结”,"3":“禁用”,"4":“删除”,"5":“密码锁定”）
        /// </summary>
        public string Status { get; set; }

        /// <summary>
        /// 取得或设置状态更新日期
        /// </summary>
        public DateTime? StatusTime { get; set; }

        /// <summary>
        /// 取得或设置用户登录名
        /// </summary>
        public string LoginId { get; set; }

        #region Navigation

        /// <summary>
        /// 帐户的私有信息
        /// </summary>
        public virtual AccountPrivate AccountPrivate { get; set; }
        /// <summary>
        /// 获取或设置人员 多对多
        /// </summary>
        public virtual ICollection<Person> Persons { get; set; }

        #endregion
    }

    /// <summary>
    /// Account type that also stores a district code in the DISTRICTCODE column.
    /// </summary>
    public class SystemManagerAccount : AccountInfo
    {
        /// <summary>
        /// 系统管理员虚拟组织Id
        /// </summary>
        public static readonly string VirtualOrganiseId = String.Empty;

        /// <summary>
        /// 系统管理员虚拟部门Id
        /// </summary>
        public static readonly string VirtualDepartmentId = String.Empty;

        /// <summary>
        /// 系统管理员地域代码
        /// </summary>
        [Column("DISTRICTCODE")]
        public string DistricCode { get; set; }
    }

    /// <summary>
    /// Plain account type that adds no fields.
    /// </summary>
    public class NormalAccount : AccountInfo
    {

    }
}
