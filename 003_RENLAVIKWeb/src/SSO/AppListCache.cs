using System.Collections.Generic;
using System.Linq;
using System.Web.Caching;
using TAP.Utility;

namespace RENLAVIK.Web.SSO
{
    internal static class AppListCache
    {
        private static IGetAppList app;

        private static IList<AppInfo> appList;

        static AppListCache()
        {
            string provider = AppSettingCache.Get("GetAppListProvider", "GetAppListByServices");

            app = ComponentFactory.Get<IGetAppList>(provider);
            appList = app.GetApps();
            MainApp = app.GetMainApp();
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
                AppInfo mainApp = app.GetMainApp();
                return mainApp.RootUrl.Contains(EnvironmentVar.VirtualPath);
            }
        }
    }
}
