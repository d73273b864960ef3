/*
 * Answers holiday questions from the Holiday table, whose Id is a date. GetHolidays returns the
 * stored days within a range as HolidayDTO in date order, and IsHoliday tests whether a given date
 * has a row.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENLAVIK.InfrastructureData.DTO;
using TAP.Persistence;

namespace RENLAVIK.InfrastructureData.Impl
{
    internal class NativeWorkdayServiceImpl : IWorkdayService
    {

        IList<HolidayDTO> IWorkdayService.GetHolidays(DateTime beginDate, DateTime endDate, bool includeWeekend)
        {

            using (var context = DbFactory.Instance.GetDbContext())
            {
                // Truncating both ends keeps whole days in the range, so an endDate with an
                // afternoon time still matches that day's row.
                beginDate = beginDate.Date;
                endDate = endDate.Date;
                var entities = (from p in context.List<Entity.Holiday>()
                             where p.Id >= beginDate && p.Id <= endDate
                             select p)
                .OrderBy(h => h.Id)
                .ToList();
                if (!includeWeekend)
                {
                    // Weekend rows are dropped in memory after the query. With includeWeekend
                    // true, stored Saturday and Sunday rows are kept.
                    entities = entities.Where(x => x.Id.DayOfWeek != DayOfWeek.Saturday && x.Id.DayOfWeek != DayOfWeek.Sunday).ToList();
                }
                var result = (from p in entities
                              orderby p.Id
                              select new HolidayDTO
                              {
                                  Name = p.DayKind,
                                  Date = p.Id
                              }).ToList();
                return result;
            }

        }

        bool IWorkdayService.IsHoliday(DateTime date)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                return context.List<Entity.Holiday>().Any(x => x.Id == date.Date);
            }
        }
    }
}
