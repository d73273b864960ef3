/*
 * Component contract that lists the available apps and names the main one.
 */
using System.Collections.Generic;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.Web.SSO
{
    public interface IGetAppList : ISoltetroComponent
    {
        IList<AppInfo> GetApps();

        AppInfo GetMainApp();
    }
}
