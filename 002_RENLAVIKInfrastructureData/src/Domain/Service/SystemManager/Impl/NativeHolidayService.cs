/*
 * Stores a holiday calendar in which each Holiday row is keyed by its date and tagged with a
 * DayKind. Methods list holidays by year and month, test a date, add or delete single days, and
 * fill in a year's weekends. Each method opens and disposes its own database context, and no state
 * is kept between calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using RENLAVIK.InfrastructureData.Domain.Exception;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using RENLAVIK.InfrastructureData.Entity;
using TAP.Persistence;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Impl
{
    internal class NativeHolidayService : IManageHolidayService, ISoltetroComponent
    {
        /// <summary>
        /// Returns every stored holiday, with no filter and no set order.
        /// </summary>
        IList<HolidayViewModel> IManageHolidayService.GetAdllHolidays()
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                return context.List<Holiday>().ToList().Select(x => x.ConvertViewModel<Holiday, HolidayViewModel>()).ToList();
            }
        }

        /// <summary>
        /// Filters by the year of the date key, and also by month when one is given. Results are
        /// sorted by date.
        /// </summary>
        IList<HolidayViewModel> IManageHolidayService.GetHolidays(int year, int? month)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                if (month != null)
                {
                    return context.List<Holiday>().Where(x => x.Id.Year == year && x.Id.Month == month).OrderBy(x => x.Id).ToList().Select(x => x.ConvertViewModel<Holiday, HolidayViewModel>()).ToList();

                }
                return context.List<Holiday>().Where(x => x.Id.Year == year).OrderBy(x => x.Id).ToList().Select(x => x.ConvertViewModel<Holiday, HolidayViewModel>()).ToList();
            }
        }

        bool IManageHolidayService.IsHoliDay(DateTime date)
        {
            using (var context = DbFactory.Instance.GetDbContext())
            {
                // Stored Ids are dates at midnight, so only the date part of date is compared.
                return context.List<Holiday>().Any(x => x.Id == date.Date);
            }
        }

        /// <summary>
        /// Reads the date from "Date" and the kind from "DayKind", and both are required. A date
        /// string that DateTime.Parse cannot read throws FormatException. The new row is saved at
        /// once.
        /// </summary>
        void IManageHolidayService.AddHoliDay(NameValueCollection data)
        {
            var date = data["Date"];
            var name = data["DayKind"];
            if (string.IsNullOrEmpty(date))
            {
                throw new ArgumentNullException("date is null");
            }
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name is null");
            }
            using (var context = DbFactory.Instance.GetDbContext())
            {
                var holiday = new Holiday { Id = DateTime.Parse(date), DayKind = name };
                context.List<Holiday>().Add(holiday);
                context.SaveChanges();
            }
        }

        /// <summary>
        /// 设置年的周六日为休息日
        /// </summary>
        /// <param name="year"></param>
        void IManageHolidayService.SetWeekend(int year)
        {
            // Starting on the last day of the previous year, with the step made before the check,
            // means the first day examined is 1 January. The last day examined is 31 December,
            // reached when doingDate equals endDate.
            var doingDate = new DateTime(year - 1, 12, 31);
            var endDate = new DateTime(year, 12, 31);
            using (var context = DbFactory.Instance.GetDbContext())
            {
                // All rows already in that year are loaded, so calling this again adds no
                // duplicates of those.
                var thisHolidays = context.List<Holiday>().Where(x => x.Id.Year == year).ToList();
                var span = new TimeSpan(1, 0, 0, 0);
                while (doingDate < endDate)
                {
                    doingDate = doingDate + span;
                    if (doingDate.DayOfWeek == DayOfWeek.Saturday || doingDate.DayOfWeek == DayOfWeek.Sunday)
                    {
                        // A Saturday or Sunday already stored, of whatever DayKind, is skipped.
                        if (!thisHolidays.Any(x => x.Id == doingDate))
                        {
                            // Days added here are not put into thisHolidays, but each day is
                            // visited only once, so one run adds no duplicates.
                            context.List<Holiday>().Add(new Holiday { Id = doingDate, DayKind = "双休" });
                        }
                    }
                }
                // All new weekend rows are saved together in one call.
                context.SaveChanges();
            }
        }

        /// <summary>
        /// The id is parsed as a date, and an unparsable id throws FormatException. A date with no
        /// row throws EntityNotFoundException carrying the original string.
        /// </summary>
        void IManageHolidayService.DeleteHoliDay(string id)
        {
            var idd = DateTime.Parse(id);
            using (var context = DbFactory.Instance.GetDbContext())
            {
                var entity = context.Get<Holiday>(x => x.Id == idd);
                if (entity == null)
                    throw new EntityNotFoundException<Holiday>(id);
                context.List<Holiday>().Remove(entity);
                context.SaveChanges();
            }
        }
    }
}
