/*
 * Loads the SSO application list and the main application once, at type initialization. They come
 * from the provider named by the GetAppListProvider setting, read with GetAppListByServices as the
 * fallback value. The list is not refreshed afterwards.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Caching;
using TAP.Utility;

namespace RENLAVIK.Web.SSO
{
    internal static class AppListCache
    {
        private static IGetAppList appListProvider;

        private static IList<AppInfo> appList;

        static AppListCache()
        {
            string provider = AppSettingCache.Get("GetAppListProvider", "GetAppListByServices");

            appListProvider = ComponentFactory.Get<IGetAppList>(provider);
            // GetApps must run before GetMainApp, because the services provider fills its static
            // list only in GetApps.
            appList = appListProvider.GetApps();
            MainApp = appListProvider.GetMainApp();
        }

        public static AppInfo MainApp
        {
            get;
            private set;
        }

        public static IList<AppInfo> AppList
        {
            get { return appList; }
        }

        public static bool IsMainApp
        {
            get
            {
                // Asked of the provider on every read rather than taken from MainApp.
                AppInfo mainApp = appListProvider.GetMainApp();
                return mainApp.RootUrl.Contains(EnvironmentVar.VirtualPath);
            }
        }
    }
}
