using System;
using System.Collections.Generic;
using RENLAVIK.InfrastructureData.DTO;

namespace RENLAVIK.InfrastructureData
{
    /// <summary>
    /// 工作日服务接口
    /// </summary>
    public  interface IWorkdayService
    {
        /// <summary>
        /// 读取指定日期区间内的工作日列表
        /// </summary>
        /// <param name="beginDate"></param>
        /// <param name="endDate"></param>
        /// <param name="includeWeekend"></param>
        /// <returns></returns>
        IList<HolidayDTO> GetHolidays(DateTime beginDate,DateTime endDate,bool includeWeekend=true);

        /// <summary>
        /// 判断指定日期是否是节假日
        /// </summary>
        /// <param name="date"></param>
        /// <returns></returns>
        bool IsHoliday(DateTime date);
    }
}
