/*
 * Redirects to the site's sso/redirect.aspx, nesting the encrypted returnurl inside a sign.aspx
 * return address; the response ends at the redirect.
 */
using System.Web;

namespace RENLAVIK.Web.SSO
{
    /// <summary>
    /// 用于填充WebForms:sso/redirect.aspx要求的查询参数(returnurl)
    /// </summary>
    public class FillRedirectParamsHandler : IHttpHandler
    {
        public bool IsReusable
        {
            get { return true; }
        }

        public void ProcessRequest(HttpContext context)
        {
            var request = context.Request;
            var response = context.Response;

            string url = request.QueryString["returnurl"];
            string requesturl = request.Url.OriginalString;
            string server = requesturl.Substring(0, requesturl.IndexOf('/', 8) + 1).Replace(":80/", "/");

            string redirecturl = server + "sso/redirect.aspx?returnurl=sso/sign.aspx?returnurl=" + UrlEncryptHelper.EncryptData(url);
            response.Redirect(redirecturl, true);
        }
    }
}
