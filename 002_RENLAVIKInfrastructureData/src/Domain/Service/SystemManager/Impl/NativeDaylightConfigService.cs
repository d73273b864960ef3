/*
 * Keeps daylight working-time records, each holding a date range, morning and afternoon begin and
 * end times stored as minutes past midnight, and a work total derived from those times. Every
 * method opens its own db context from DbFactory.Instance, does its query or change, and saves
 * inside that using block, so calls share no state. Add and modify read string fields from a
 * NameValueCollection through DateTime.Parse, so a missing or malformed field throws before
 * anything is saved. UserDayLightFromLastYear clears one year and refills it with shifted copies
 * of the previous year's records.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using RENLAVIK.InfrastructureData.Domain.Exception;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.Extension;
using TAP.Persistence;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Impl {
	internal class NativeDaylightConfigService : IManageDaylightConfigService, ISoltetroComponent {
		#region Implementation of IManageDaylightConfigService

        public IList<DaylightConfigViewModel> GetAllDaylightConfigs()
        {
            using (var db = DbFactory.Instance.GetDbContext())
            {
                // The rows are materialized while the context is still open, before it is disposed
                // at the end of the using block.
                IList<DaylightConfig> dayTimes = db.List<DaylightConfig>().ToList();
                return dayTimes.Select(x => x.ConvertViewModel<DaylightConfig, DaylightConfigViewModel>()).ToList();
            }
        }

        public DaylightConfigViewModel GetDaylightConfig(string id)
        {
            using (var db = DbFactory.Instance.GetDbContext())
            {
                return db.Get<DaylightConfig>(x => x.Id == id).ConvertViewModel<DaylightConfig, DaylightConfigViewModel>();
            }
        }

        public void AddDaylightConfig(NameValueCollection data)
        {
            // Clock fields keep only the time of day as minutes, so an input of "08:30" becomes
            // 510 whatever date DateTime.Parse attaches.
            DaylightConfig dayLightTime = new DaylightConfig
            {
                MorningBeginTime = GetMinites(DateTime.Parse(data["MorningBeginTime"])),
                MorningEndTime = GetMinites(DateTime.Parse(data["MorningEndTime"])),
                AfternoonBeginTime = GetMinites(DateTime.Parse(data["AfternoonBeginTime"])),
                AfternoonEndTime = GetMinites(DateTime.Parse(data["AfternoonEndTime"])),

                BeginDate = DateTime.Parse(data["BeginDate"]),
                EndDate = DateTime.Parse(data["EndDate"]),
            };
            // Dropping the time of day stores each bound as midnight of its day, so a begin date
            // entered with a time of 14:00 still covers that whole day.
            dayLightTime.BeginDate = setTimeZero(dayLightTime.BeginDate);
            dayLightTime.EndDate = setTimeZero(dayLightTime.EndDate);
            // The total is in minutes: 08:30–12:00 gives 720 − 510 = 210 and 13:30–17:30 gives
            // 1050 − 810 = 240, so WorkHours is 450.
            dayLightTime.WorkHours = dayLightTime.MorningEndTime - dayLightTime.MorningBeginTime +
                                     (dayLightTime.AfternoonEndTime - dayLightTime.AfternoonBeginTime);
          
            using (var db = DbFactory.Instance.GetDbContext())
            {
                // The key comes from a database sequence and is set before the entity is added to
                // the set.
                dayLightTime.Id = db.GetSeqNextVal("S_DAYLIGHTTIME");

                db.List<DaylightConfig>().Add(dayLightTime);
                db.SaveChanges();
            }
        }

        public void ModifyDaylightConfig(NameValueCollection data)
        {
            string idd = data["Id"];
            using (var db = DbFactory.Instance.GetDbContext())
            {
                DaylightConfig dayLightTime = db.Get<DaylightConfig>(x => x.Id == idd);
                // An unknown id throws before any input is parsed.
                if (dayLightTime==null)
                {
                    throw new EntityNotFoundException<DaylightConfig>(idd, null);
                }

                // Parsing into a separate object first means a bad field throws while the tracked
                // entity is still unchanged.
                DaylightConfig newLightTime = new DaylightConfig
                {
                    MorningBeginTime = GetMinites(DateTime.Parse(data["MorningBeginTime"])),
                    MorningEndTime = GetMinites(DateTime.Parse(data["MorningEndTime"])),
                    AfternoonBeginTime = GetMinites(DateTime.Parse(data["AfternoonBeginTime"])),
                    AfternoonEndTime = GetMinites(DateTime.Parse(data["AfternoonEndTime"])),

                    BeginDate = DateTime.Parse(data["BeginDate"]),
                    EndDate = DateTime.Parse(data["EndDate"]),
                };
                dayLightTime.MorningBeginTime = newLightTime.MorningBeginTime;
                dayLightTime.MorningEndTime = newLightTime.MorningEndTime;
                dayLightTime.AfternoonBeginTime = newLightTime.AfternoonBeginTime;
                dayLightTime.AfternoonEndTime = newLightTime.AfternoonEndTime;


                // Unlike the add path, the dates are copied as parsed, keeping any time-of-day
                // part.
                dayLightTime.BeginDate = newLightTime.BeginDate;
                dayLightTime.EndDate = newLightTime.EndDate;

                // Recomputed from the new times with the same minute arithmetic as on add.
                dayLightTime.WorkHours = dayLightTime.MorningEndTime - dayLightTime.MorningBeginTime +
                                   (dayLightTime.AfternoonEndTime - dayLightTime.AfternoonBeginTime);
                db.SaveChanges();
            }
        }

        public void DeleteDaylightConfig(string id)
        {
            using (var db = DbFactory.Instance.GetDbContext())
            {
                DaylightConfig dayLightTime = db.Get<DaylightConfig>(x => x.Id == id);
                if (dayLightTime==null)
                {
                    throw new EntityNotFoundException<DaylightConfig>(id, null);
                }
                db.List<DaylightConfig>().Remove(dayLightTime);
                db.SaveChanges();
            }
        }

        private DateTime setTimeZero(DateTime dt)
        {
            return new DateTime(dt.Year, dt.Month, dt.Day);
        }
    
        /// <summary>
        /// The fractional part is kept, so 08:30:30 gives 510.5.
        /// </summary>
        private decimal GetMinites(DateTime dt) {
            var ts = dt - dt.Date;
            return (decimal) ts.TotalMinutes;
        }
        #endregion

        public IList<DaylightConfigViewModel> GetDayLightConfigsByYear( int year )
        {
            using ( var db = DbFactory.Instance.GetDbContext( ) )
            {
                // Testing both years picks up ranges that cross a year boundary, so a
                // December–January record is returned for both years.
                return db.List<DaylightConfig>( )
                    .Where( x => x.BeginDate.Year == year || x.EndDate.Year == year )
                    .OrderBy( x => x.BeginDate )
                    .ToList( )
                    .Select( x => x.ConvertViewModel<DaylightConfig, DaylightConfigViewModel>( ) )
                    .ToList( );
            }
        }

        public void UserDayLightFromLastYear( int year )
        {
            using ( var db = DbFactory.Instance.GetDbContext( ) )
            {
                //删除旧的日光节约时间
                db.List<DaylightConfig>( )
                    .RemoveRange( x => x.BeginDate.Year == year || x.EndDate.Year == year );

                // Records touching the previous year are copied with both dates moved one year
                // forward; AddYears turns 29 February into 28 February.
                var lastYear = year - 1;
                //获取上一年的日光节约时间
                var lastDaylight =
                    db.List<DaylightConfig>( x => x.BeginDate.Year == lastYear || x.EndDate.Year == lastYear )
                        .ToList( )
                        .Select( x => new DaylightConfig( ) {
                            Id = db.GetSeqNextVal("S_DAYLIGHTTIME"),
                            BeginDate = x.BeginDate.AddYears( 1 ),
                            EndDate = x.EndDate.AddYears( 1 ),
                            AfternoonBeginTime = x.AfternoonBeginTime,
                            AfternoonEndTime = x.AfternoonEndTime,
                            MorningBeginTime = x.MorningBeginTime,
                            MorningEndTime = x.MorningEndTime,
                            WorkHours = x.WorkHours
                        } ) ;
                // Select is deferred, so each sequence value is drawn while AddRange enumerates
                // the copies, one per record.
                db.List<DaylightConfig>( ).AddRange( lastDaylight );
                // The removal and the inserted copies are saved together in this single call.
                db.SaveChanges( );
            }
        }
    }
}
