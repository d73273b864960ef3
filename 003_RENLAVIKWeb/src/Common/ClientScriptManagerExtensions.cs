using System.Collections.Generic;
using System.Web.UI;
using TAP.Utility;

namespace RENLAVIK.Web.Common
{
    /// <summary>
    /// Writes script links for ScriptRef controls, each key once per page.
    /// </summary>
    public static class ClientScriptManagerExtensions
    {
        /// <summary>
        /// The script library's root: the appSetting "JsLibPath", else "JsLib/" under the site.
        /// </summary>
        public static string JsLibPath
        {
            get { return AppSettingCache.Get("JsLibPath", EnvironmentVar.VirtualPath + "JsLib"); }
        }

        /// <summary>
        /// Writes a script tag for each key not yet written on this page; a path starting with
        /// "@" is taken relative to JsLibPath, e.g. "@/a.js" becomes "/JsLib/a.js".
        /// </summary>
        public static void WriteJsLink(this ClientScriptManager clientScript, HtmlTextWriter writer, IDictionary<string, string> scripts)
        {
            foreach (var script in scripts)
            {
                if (clientScript.IsStartupScriptRegistered(typeof(ClientScriptManagerExtensions), script.Key))
                    continue;
                var path = script.Value.StartsWith("@") ? JsLibPath + script.Value.Substring(1) : script.Value;
                writer.WriteLine("<script src=\"{0}\" type=\"text/javascript\"></script>", path);
                clientScript.RegisterStartupScript(typeof(ClientScriptManagerExtensions), script.Key, string.Empty);
            }
        }
    }
}
