/*
 * Sends a request on to the main application's SSO login page, carrying the return URL in absolute
 * and encrypted form.
 */
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Web;
using System.Web.Caching;
using TAP.Utility;

namespace RENLAVIK.Web.SSO
{
    /// <summary>
    /// SSO 关键模块
    /// </summary>
    public class RedirectHandler : IHttpHandler
    {
        /// <summary>
        /// Set once by the static constructor from the main app: its RootUrl plus LoginUrl, or plus
        /// "sso/ssoservice.aspx" when LoginUrl is empty. The main app must be present.
        /// </summary>
        private static readonly string SsoLoginPath;

        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            var request = context.Request;
            var response = context.Response;

            string requesturl = request.Url.OriginalString; // "http://services/tap.mf/login.aspx";
            string url = context.Server.UrlDecode(request.QueryString["returnurl"]);
            string currentServer = requesturl.Substring(0, requesturl.IndexOf('/', 8) + 1).Replace(":80/", "/");
            Debug.Assert(url != null, "returnurl != null");
            string returnurl = (url.ToLower().Contains("http://") || url.ToLower().Contains("https://")) ? url : currentServer + url;
            string query = "returnurl=" + UrlEncryptHelper.EncryptData(returnurl);
            response.Redirect(SsoLoginPath + "?" + query);
        }

        static RedirectHandler()
        {
            AppInfo app = AppListCache.MainApp;
            SsoLoginPath = app.RootUrl + (string.IsNullOrEmpty(app.LoginUrl) ? "sso/ssoservice.aspx" : app.LoginUrl);
        }
    }
}
