/*
 * Handles the sign-in server's step of single sign-on, given an encrypted return URL. A signed-in
 * user is sent back to that URL with a sign of the user name and the session id. Anyone else is
 * sent to the default page to log in first, after which the same request runs again. A return URL
 * outside every listed application also goes to the default page.
 */
using System;
using System.Linq;
using System.Web;
using System.Web.Configuration;
using System.Web.Security;

using RENLAVIK.Web.Common;
using RENLAVIK.Web.DTO;
using TAP.Utility;

namespace RENLAVIK.Web.SSO
{
    /// <summary>
    /// sso service模块(sso/ssoservice.aspx)
    /// </summary>
    public class SsoServiceHandler : IHttpHandler
    {
        #region IHttpHandler Members

        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest( HttpContext context )
        {
            var request = context.Request;
            var response = context.Response;

            string redirect = "~/default.aspx";
            var appList = AppListCache.AppList;

            string requestUrl = request.QueryString["returnUrl"];
            //解释符串中+号问题
            string url = UrlEncryptHelper.DecryptData(requestUrl).ToLower();
            // Only a return URL under one of the listed applications is given the sign and the
            // session id; any other goes to the default page.
            if (appList.Any(x => !string.IsNullOrEmpty(x.RootUrl) && url.StartsWith(new Uri(request.Url, x.RootUrl).AbsoluteUri.ToLower())))
                redirect = ProcessAuthRequest(context);
            response.Redirect(redirect);
        }

        private string ProcessAuthRequest( HttpContext context )
        {
            var request = context.Request;
            var user = context.User;
            string redirect = "~/default.aspx";

            string requestUrl = request.QueryString["returnUrl"];
            string returnUrl = UrlEncryptHelper.DecryptData(requestUrl);
            if ( user.Identity.IsAuthenticated )
            {
                string sign =  UrlEncryptHelper.EncryptData(user.Identity.Name);

                redirect = returnUrl + (returnUrl.Contains("?") ? "&sign="  : "?sign=") + sign;
                var sessionCookie = request.Cookies[SessionIdConfig.SessionName];
                if ( sessionCookie != null )
                    redirect += "&sessionid=" + sessionCookie.Value;
            }
            else
            {
                // Keeps returnUrl still encrypted, so the login page can send the user back here
                // to repeat the flow.
                redirect = redirect + "?LoginSuccRedirectUrl=~/sso/ssoservice.aspx?returnurl=" + requestUrl;
            }

            return redirect;
        }

        #endregion
    }
}
