/*
 * Signs the user out of forms authentication on this application; in the main application it also
 * blanks the session cookie. A P3P compact policy header is sent with these cookie changes.
 */
using System.Web;
using System.Web.Security;
using TAP.Utility;
using RENLAVIK.Web.Common;
using RENLAVIK.Web.DTO;

namespace RENLAVIK.Web.SSO
{
    /// <summary>
    /// SLO模块（分布式服务）
    /// </summary>
    public class SLOHandler : IHttpHandler
    {
        #region IHttpHandler Members

        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest( HttpContext context )
        {
            var response = context.Response;
            var request = context.Request;

            response.AddHeader("P3P", "CP=CAO PSA OUR");
            FormsAuthentication.SignOut();

            //Session有可能是由子系统创建的，所以在子系统退出时不能退出，应由
            //主系统统一退出，关闭浏览器时将自动清除session.
            if ( AppListCache.IsMainApp )
            {
                var ck = request.Cookies[SessionHelp.SessionName];
                if (ck != null)
                {
                    // The cookie goes back with an empty value and its other properties unchanged,
                    // so the session id is no longer sent.
                    ck.Value = "";
                    response.Cookies.Set(ck);
                }
            }
        }

        #endregion
    }
}
