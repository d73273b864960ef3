/*
 * Helpers for trying out the SSO application list by hand. One writes a one-entry list, marked as
 * main by AppId "Main", to configs/applist.config under the bin path in the config-file format.
 * The other reads AppListCache.MainApp, which triggers the cache's loading, and prints its AppId.
 */
using System.Collections.Generic;
using TAP.Utility;

namespace RENLAVIK.Web.SSO
{
    internal class TestAppListCache
    {
        private void createConfig()
        {
            IList<AppInfo> list = new List<AppInfo>()
                                      {
                                          new AppInfo()
                                              {
                                                  AppId = "Main",
                                                  LoginUrl = "",
                                                  LogoutUrl = "",
                                                  RootUrl = "/tap.mf/"
                                              }
                                      };
            SerializerExtensions.Serizlizer2Xml(EnvironmentVar.ApplicationBin + "/configs/applist.config", list, false);
        }

        private void Test()
        {
            AppInfo a = AppListCache.MainApp;
            System.Console.WriteLine( a.AppId );
        }
    }
}
