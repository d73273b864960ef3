using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;
using TAP.Infrastructure.Domain;

namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// 类名：AccountPrivate
    /// 属性描述：账户敏感信息
    /// </summary>
    public class AccountPrivate : IEntity<string>
    {
        /// <summary>
        /// 表名
        /// </summary>
        public const string TableName = "ACCOUNTPRIVATE";

        /// <summary>
        /// 取得或设置主键
        /// </summary>	
        public string Id { get; set; }

        /// <summary>
        /// 取得或设置登录密码
        /// </summary>
        public string Pwd { get; set; }

        /// <summary>
        /// 取得或设置最后更新日期
        /// </summary>
        public DateTime? LastLoginTime { get; set; }

        /// <summary>
        /// 取得或设置是否下次登录时重置密码
        /// </summary>
        public short? ResetPwdByNextLoginTime { get; set; }

        #region Navigation

        /// <summary>
        /// 账户
        /// </summary>
        [ForeignKey("Id")]
        public virtual AccountInfo Account { get; set; }

        #endregion
    }
}
