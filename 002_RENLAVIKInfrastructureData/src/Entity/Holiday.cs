using System;
using TAP.Infrastructure.Domain;

namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// 节假日
    /// </summary>
    public class Holiday : IEntity<DateTime>
    {
        #region  表名定义
        /// <summary>
        /// 表名
        /// </summary>
        public const string TableName = "HOLIDAYS";
        #endregion

        #region  成员列表
        /// <summary>
        ///  主键
        /// </summary>
        public DateTime Id { get; set; }
        /// <summary>
        ///  日期类型
        /// </summary>
        public string DayKind { get; set; }
        #endregion
    }
}
