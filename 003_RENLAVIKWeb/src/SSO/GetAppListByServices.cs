/*
 * Builds the SSO application list from the configuration service's application configs. The list
 * is fetched on the first GetApps call and kept in a static field for all later calls and
 * instances.
 */
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Web;

using TAP.Utility.Plus4MEF;
using RENLAVIK.Web.Impl;

namespace RENLAVIK.Web.SSO
{
    /// <summary>
    /// 从配置服务WCF获取应用列表
    /// </summary>
    internal class GetAppListByServices : IGetAppList, ISoltetroComponent
    {
        static IList<AppInfo> _appList;

        #region IGetAppList 成员

        IList<AppInfo> IGetAppList.GetApps()
        {
            var service = new ConfigServiceWcf();
            var appList = _appList;
            // There is no lock, so simultaneous first calls may each fetch the list; the last
            // assignment stays.
            if(appList == null)
            {
                appList = service.GetApplicationConfigs()
                    .Select(appConfig => new AppInfo() { AppId = appConfig.Id.ToString(CultureInfo.InvariantCulture), RootUrl = appConfig.WebRoot, LoginUrl = string.Empty, LogoutUrl = string.Empty, AppCode = appConfig.AppCode })
                    .ToList();
                _appList = appList;
            }

            return appList;
        }

        AppInfo IGetAppList.GetMainApp()
        {
            // Reads only the cached list, so GetApps must have run first; the main app is matched
            // by AppCode "Main", compared ordinally and ignoring case.
            return _appList.FirstOrDefault(a => a.AppCode.Equals("Main", System.StringComparison.OrdinalIgnoreCase));
        }
        #endregion
    }
}
