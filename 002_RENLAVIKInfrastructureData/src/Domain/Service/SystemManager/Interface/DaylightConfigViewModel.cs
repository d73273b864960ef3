/*
 * Turns a stored DaylightConfig into display strings: the four working-time boundaries, held as
 * minute counts, become short times of day, the two dates become yyyy-MM-dd text, and Id and
 * WorkHours pass through unchanged.
 */
using System;
using RENLAVIK.InfrastructureData.Entity;
using TAP.Utility;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    /// <summary>
    ///日时配置
    /// </summary>
    public class DaylightConfigViewModel : IViewModel<DaylightConfig, DaylightConfigViewModel>
    {
        /// <summary>
        /// The time strings use the "t" short-time pattern, so their exact form follows the current
        /// culture.
        /// </summary>
        DaylightConfigViewModel IViewModel<DaylightConfig, DaylightConfigViewModel>.CreateInstance(DaylightConfig data, params object[] para)
        {
            return new DaylightConfigViewModel
            {
                Id = data.Id,
                AfternoonBeginTime = GetDatetime(data.AfternoonBeginTime).ToString("t"),
                AfternoonEndTime = GetDatetime(data.AfternoonEndTime).ToString("t"),
                MorningBeginTime = GetDatetime(data.MorningBeginTime).ToString("t"),
                MorningEndTime = GetDatetime(data.MorningEndTime).ToString("t"),
                BeginDate = data.BeginDate.ToString("yyyy-MM-dd"),
                EndDate = data.EndDate.ToString("yyyy-MM-dd"),
                WorkHours = data.WorkHours
            };
        }

        /// <summary>
        /// Adds the minute count to today's midnight, so 510 gives 08:30. The int cast drops
        /// fractions (510.9 acts as 510), and 1500 passes midnight and shows as 01:00.
        /// </summary>
        private static DateTime GetDatetime(decimal minutes)
        {
            return DateTime.Now.Date + new TimeSpan(0, 0, (int) minutes, 0);
        }

        /// <summary>
        /// 编号
        /// </summary>
        public string Id { get; set; }
        /// <summary>
        /// 开始日期
        /// </summary>
        public string BeginDate { get; set; }

        /// <summary>
        /// 结束日期
        /// </summary>
        public string EndDate { get; set; }

        /// <summary>
        /// 上午开始时间
        /// </summary>
        public string MorningBeginTime { get; set; }

        /// <summary>
        /// 上午结束时间
        /// </summary>
        public string MorningEndTime { get; set; }

        /// <summary>
        /// 下午开始时间
        /// </summary>
        public string AfternoonBeginTime { get; set; }

        /// <summary>
        /// 下午结束时间
        /// </summary>
        public string AfternoonEndTime { get; set; }

        /// <summary>
        /// 上班时数
        /// </summary>
        public decimal WorkHours { get; set; }
    }
}
