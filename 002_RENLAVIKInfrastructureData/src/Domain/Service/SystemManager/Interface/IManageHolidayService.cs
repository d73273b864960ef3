using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using TAP.Utility.Plus4MEF;
namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    /// <summary>
    /// Holidays in the back office calendar.
    /// </summary>
    public interface IManageHolidayService:ISoltetroComponent
    {
        /// <summary>
        /// 获取所有节假日
        /// </summary>
        /// <returns></returns>
        IList<HolidayViewModel> GetAdllHolidays();

        /// <summary>
        /// 获取行政区划下的假期
        /// </summary>
        /// <param name="year"></param>
        /// <param name="month"></param>
        /// <returns></returns>
        IList<HolidayViewModel> GetHolidays(int year,int? month=null);

        /// <summary>
        /// Whether the given date counts as a holiday.
        /// </summary>
        bool IsHoliDay(DateTime date);

        void AddHoliDay(NameValueCollection data);

        void DeleteHoliDay(string id);

        /// <summary>
        /// 添加注意周末
        /// </summary>
        /// <param name="year"></param>
        void SetWeekend(int year);
    }
}
