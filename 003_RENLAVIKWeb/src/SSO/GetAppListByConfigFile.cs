/*
 * Provides the SSO application list from the XML file configs/AppList.Config under the application
 * path, read once when the instance is built. Both members can be reached only through
 * IGetAppList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using TAP.Utility;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.Web.SSO
{
    /// <summary>
    /// 从config配置文件中读取app节点
    /// </summary>
    internal class GetAppListByConfigFile : IGetAppList, ISoltetroComponent
    {
        private readonly IList<AppInfo> _list;

        public GetAppListByConfigFile()
        {
            _list = SerializerExtensions.Deserialize4Xml<List<AppInfo>>(Path.Combine(EnvironmentVar.ApplicationPath, "configs", "AppList.Config"));
        }

        #region IGetAppList 成员

        IList<AppInfo> IGetAppList.GetApps()
        {
            return _list;
        }

        AppInfo IGetAppList.GetMainApp()
        {
            // The main app is the first one whose AppId equals "main", ignoring case; the result
            // is null if there is none.
            return _list.FirstOrDefault(app => app.AppId.Equals("main", StringComparison.InvariantCultureIgnoreCase));
        }

        #endregion
    }
}
