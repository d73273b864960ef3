/*
 * Declares management of daylight configuration records: listing all or by year, fetching by id,
 * adding, modifying and deleting. UserDayLightFromLastYear builds a year's entries from an earlier
 * year.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using TAP.Utility.Plus4MEF;
namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    public interface IManageDaylightConfigService : ISoltetroComponent
    {
        IList<DaylightConfigViewModel> GetAllDaylightConfigs();

        /// <summary>
        /// The year is a plain int filter; GetAllDaylightConfigs is the unfiltered form.
        /// </summary>
        IList<DaylightConfigViewModel> GetDayLightConfigsByYear(int year);

        DaylightConfigViewModel GetDaylightConfig(string id);

        /// <summary>
        /// Add and modify both take untyped name/value data, so which keys are read is left to the
        /// implementation.
        /// </summary>
        void AddDaylightConfig(NameValueCollection data);

        void ModifyDaylightConfig(NameValueCollection data);

        void DeleteDaylightConfig(string id);

        /// <summary>
        /// 从往年中读取当前年节假日信息
        /// 来自国务院办公厅关于2014年部分节假日安排的通知（国办发明电[2013]20的号文
        //http://www.gov.cn/bgt/gwygg/2013-11/20/content_2530106.htm
        ///来自国务院办公厅关于2014年部分节假日安排的通知（国办发明电[2013]20的号文
        ///http://www.gov.cn/bgt/gwygg/2013-11/20/content_2530106.htm

        ///2014年1月1日至3日放假，2日上班；
        //2月12日至17日放假，2月8日(星期六)、2月9日(星期日)正常上班。
        //2月12日至14日放假调休，共3天。
        //2月15日至17日为法定节假日。
        //2月18日(星期二)正常上班。

        ///4月5日至7日放假，4月5日为法定节假日。

        ///4月30日(星期三)放假，5月1日至3日放假，5月4日(星期日)上班。
        ///5月1日至3日放假调休，共3天。

        ///5月31日至6月2日放假，6月2日为法定节假日。

        ///9月6日至8日放假，9月8日为法定节假日。

        ///10月1日至7日放假，10月6日(星期一)上班。
        ///10月1日至5日放假调休，共5天。
        ///10月6日和7日为周末。
        ///10月8日(星期三)正常上班。
        /// </summary>
        /// <param name="year"></param>
        void UserDayLightFromLastYear(int year);
    }
}
