using System;
using System.Web;
using System.Web.Security;
using TAP.Utility.Logger;
using RENLAVIK.Web.DTO;
using RENLAVIK.Web.Impl;

namespace RENLAVIK.Web.SSO
{
    /// <summary>
    /// 取ticket验证(sso/auth.aspx)
    /// </summary>
    public class SetAuthenticationHandler : IHttpHandler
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

            // Only GET is handled. Any other method gets an empty response with no cookies set.
            if ( request.HttpMethod == "GET" )
            {
                string sign = request.QueryString["sign"];
                string returnUrl = request.QueryString["returnurl"];
                string sessionId = request.QueryString["sessionId"];
                //设置COOKIE 为跨域存储, 兼容IE
                response.AddHeader("P3P", "CP=CAO PSA OUR");
                // Undecryptable input throws SignException. Input that is not Base64 throws
                // FormatException before decryption is attempted.
                string loginId = UrlEncryptHelper.DecryptData(sign);
                string url = UrlEncryptHelper.DecryptData(returnUrl);
                // The session id is taken only when the sign-in server holds a ticket under it for
                // the signed account: a sign alone signs no one in, and no session id of another
                // party's choosing is set.
                AccountTicket ticket;
                // Disposing only drops the service references. The remote call itself closes its
                // channel.
                using (var security = new SecurityService())
                    ticket = security.GetAccountTicket(sessionId);
                if (ticket == null || !string.Equals(ticket.LoginId, loginId, StringComparison.OrdinalIgnoreCase))
                {
                    throw new SignException("无效签名", sign, null);
                }
                // The session cookie is set only after the ticket check, and always before the
                // forms cookie.
                response.SetCookie(new HttpCookie(SessionIdConfig.SessionName, sessionId));
                // The forms cookie is non-persistent, so it ends with the browser session.
                FormsAuthentication.SetAuthCookie(loginId, false);
                //跳转回目标页面
                try
                {
                    response.Redirect(url);
                }
                catch (System.Threading.ThreadAbortException)
                {
                    //redirect 的时候抛出该异常，正常情况
                    LoggerManager.Debug( "单点登录成功，跳转回目标页面:{0}", url );
                }
            }
        }

        #endregion
    }
}
