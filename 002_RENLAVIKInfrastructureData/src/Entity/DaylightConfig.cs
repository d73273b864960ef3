using System;
using TAP.Infrastructure.Domain;

namespace RENLAVIK.InfrastructureData.Entity
{
    /// <summary>
    /// 夏时令配置模型
    /// </summary>
    public class DaylightConfig : IEntity<string>
    {
        #region  表名定义
        /// <summary>
        /// 表名
        /// </summary>
        public const string TableName = "DAYLIGHTTIME";
        #endregion

        #region  成员列表
        /// <summary>
        /// 主键
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 开始时间
        /// </summary>
        public DateTime BeginDate { get; set; }
        /// <summary>
        /// 结束时间
        /// </summary>
        public DateTime EndDate { get; set; }
        /// <summary>
        /// 上午开始时间
        /// </summary>
        public decimal MorningBeginTime { get; set; }
        /// <summary>
        /// 上午结束时间
        /// </summary>
        public decimal MorningEndTime { get; set; }
        /// <summary>
        /// 下午开始时间
        /// </summary>
        public decimal AfternoonBeginTime { get; set; }
        /// <summary>
        /// 下午结束时间
        /// </summary>
        public decimal AfternoonEndTime { get; set; }
        /// <summary>
        /// 工作小时数
        /// </summary>
        public decimal WorkHours { get; set; }
        #endregion
    }
}
