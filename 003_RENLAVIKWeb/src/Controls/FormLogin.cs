/*
 * Login control that signs users in through SessionHelp and then sends them on by role and by
 * configured URLs. On load it skips the form and redirects when the user is already authenticated
 * and has a session account. A successful sign-in raises LoggedIn, whose handler sets manager
 * redirects without ending the response. RedirectPage then sees the 302 status and replays that
 * location; otherwise it picks LoginSuccUrl, the given URL or the forms-auth return URL, in that
 * order. The layout is parsed from a markup string whose control IDs the base Login control looks
 * up.
 */
using System;
using System.Configuration;
using System.Net;
using System.Threading;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using TAP.Utility;
using TAP.Utility.Exceptions;
using TAP.Utility.Logger;
using RENLAVIK.Web.Common;
using RENLAVIK.Web.DTO;
using RENLAVIK.Web.Enums;

namespace RENLAVIK.Web.Controls
{
    [ToolboxData("<{0}:FormLogin runat=server></{0}:FormLogin>")]
    public class FormLogin : Login
    {
        public FormLogin()
            : this(false)
        {
            this.ChildControlsCreated = false;
        }

        /// <summary>
        /// Raw JavaScript run in the browser when sign-in reports that the password must change; it
        /// is wrapped in a script tag as given, with no encoding.
        /// </summary>
        public string CallbackIfNeedChangePassword { get; set; }


        /// <summary>
        /// The parameterless constructor passes false and so keeps the Authenticate handler below;
        /// subclasses pass true to supply their own.
        /// </summary>
        protected FormLogin(bool customAuthenticate)
        {
            // When true, no handler is attached here; the subclass wires its own, or the base
            // Login control's default authentication applies.
            if (!customAuthenticate)
            {
                this.Authenticate += FormLogin_Authenticate;
            }
            // LoggedIn is wired in both cases, so role routing applies to custom authentication
            // too.
            this.LoggedIn += FormLogin_LoggedIn;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            //如果是主力面的登录界面则自动跳转过去
            if (AppSettingCache.Get<bool>("AutoRedirectInSignInPage", true))
            {
                // Both checks are needed: the auth cookie can be present without a session
                // account, and the redirect reads that account's user name.
                if (this.Page.User.Identity.IsAuthenticated && SessionHelp.CurrentAccount != null)
                {
                    RedirectPage(SessionHelp.CurrentAccount.UserName);
                }
            }
        }


        private void FormLogin_Authenticate(object sender, AuthenticateEventArgs e)
        {
            try
            {
                // Results other than the two handled leave e.Authenticated at its default of
                // false, so the Login control shows its failure text.
                switch (SessionHelp.SignIn(UserName, Password))
                {
                    case SignInResult.Success:
                        e.Authenticated = true;
                        break;

                    case SignInResult.NeedChangePassword:
                        // Reported as a failed login so no auth cookie is issued; only the
                        // callback script tells the browser what to do next.
                        e.Authenticated = false;
                        if (!string.IsNullOrEmpty(CallbackIfNeedChangePassword))
                        {
                            // Because the key is fixed, a second registration in the same request
                            // is ignored.
                            this.Page.ClientScript.RegisterStartupScript(this.Page.GetType(), "needChangePassword", string.Format("<script>{0}</script>", CallbackIfNeedChangePassword));
                        }
                        break;
                }
                
            }
            catch (SoltetroException ex)
            {
                FailureText = ex.InnerException.Message;
            }
            catch (Exception exp)
            {
                // Users get a fixed message, while the full exception tree goes to the "Default"
                // logger.
                FailureText = "系统异常，请联系管理员！";
                LogFactory.Instance.GetLogger("Default")
                    .Error(ExceptionManager.Instance.ShowTreeException(exp));
            }
        }

        private void FormLogin_LoggedIn(object sender, EventArgs e)
        {
            // Fallback target beside the login page; for example, "/portal" + "/Main.aspx" gives
            // "/portal/Main.aspx".
            var returnUrl = Page.TemplateSourceDirectory + "/Main.aspx";

            var account = SessionHelp.CurrentAccount;
            // A successful sign-in without a session account is treated as an error and thrown.
            if (account == null)
                throw ExceptionManager.Instance.CreateException(new LoginException("获取用户信息失败."), "获取用户信息失败");
            //判断用户是否为平台管理员,如果是管理员则去管理端
            if (account.Roles.Contains(",96,"))
            {
                // Codes are matched with a comma on each side, so Roles must hold ",96," with both
                // commas. Redirect with false does not end the response, so the later checks and
                // RedirectPage still run.
                Page.Response.Redirect(AppSettingCache.Get("ManagerRedirectUrl", returnUrl), false); //平台管理员
            }
            if (account.Roles.Contains(",97,"))
            {
                Page.Response.Redirect(AppSettingCache.Get("ManagerRedirectUrl", returnUrl), false); //只读平台管理员
            }
            if (account.Roles.Contains(",98,"))
            {
                Page.Response.Redirect(AppSettingCache.Get("ManagerRedirectUrl", returnUrl), false); //省级管理员
            }
            // With no manager redirect set, this goes to LoginSuccUrl; with one, RedirectPage
            // replays that location.
            RedirectPage(UserName, returnUrl);
        }

        /// <summary>
        /// The IDs UserName, Password and FailureText and the "Login" command name are what the
        /// base Login control looks for; renaming them stops the form from working.
        /// </summary>
        protected virtual string LoginTemplateString
        {
            get
            {
                string str = @"<asp:Literal runat='server' ID='FailureText' />
                        <div class='id-div'>
                            <div class='ID'>
                                用户名：
                            </div>
                            <div class='IDInput'>
                                <asp:TextBox ID='UserName' runat='server'></asp:TextBox>
                            </div>
                        </div>
                        <div class='pw-div'>
                            <div class='Password'>
                                密&nbsp;&nbsp;码：
                            </div>
                            <div class='PasswordInput'>
                                <asp:TextBox ID='Password' TextMode='Password' runat='server'></asp:TextBox>
                            </div>
                        </div>
                        <div class='btn-div'>
                            <div class='LoginButton'>
                                <asp:Button ID='btnLogin' runat='server' CommandName='Login' Text='登 录' />
                            </div>
                            <div class='CloseButton'>
                                <input id='btnClose' type='button' value='退 出' name='btnClose' onclick="" if (confirm('是否退出系统?')) window.close(); "">
                            </div>
                        </div>";
                return str;
            }
        }


        protected virtual string LoginSuccUrl
        {
            get
            {
                // The query-string target comes first and is kept only if IsLocalUrl accepts it.
                // Next is the assigned value, then DestinationPageUrl, which is returned without a
                // session id.
                var redirectUrl = Page.Request.QueryString["LoginSuccRedirectUrl"];
                if (!IsLocalUrl(redirectUrl)) redirectUrl = null;
                if (string.IsNullOrEmpty(redirectUrl)) redirectUrl = _loginSuccUrl;
                if (string.IsNullOrEmpty(redirectUrl))
                {
                    return DestinationPageUrl;
                }
                // For example, "/app/Home.aspx?tab=2" becomes "/app/Home.aspx?tab=2&SessionId="
                // followed by the current session id.
                redirectUrl += redirectUrl.Contains("?") ? "&" : "?";
                redirectUrl = redirectUrl + "SessionId=" + SessionHelp.SessionId;
                return redirectUrl;
            }
            // Assigned values skip the IsLocalUrl check.
            set { _loginSuccUrl = value; }
        }

        /// <summary>
        /// Accepts absolute http or https URLs on the request's own host, and relative paths that
        /// cannot be read as another host or scheme. "Home.aspx" and "/a/b" pass, while
        /// "//other/x", "/\other" and anything with a colon fail.
        /// </summary>
        private bool IsLocalUrl(string url)
        {
            if (string.IsNullOrEmpty(url)) return false;
            Uri absolute;
            // (Mono on Linux takes "/x" for the absolute file:///x: a leading "/" is tried as relative.)
            if (!url.StartsWith("/") && Uri.TryCreate(url, UriKind.Absolute, out absolute))
            {
                // An absolute URL with any other scheme, such as "ftp:", is refused.
                return (absolute.Scheme == Uri.UriSchemeHttp || absolute.Scheme == Uri.UriSchemeHttps)
                       && string.Equals(absolute.Host, Page.Request.Url.Host, StringComparison.OrdinalIgnoreCase);
            }
            var trimmed = url.Trim();
            return !trimmed.StartsWith("//") && !trimmed.StartsWith("/\\") && !trimmed.StartsWith("\\")
                   && trimmed.IndexOf(':') < 0;
        }

        /// <summary>
        /// Null until LayoutTemplate is assigned; null means the default markup is used.
        /// </summary>
        private ITemplate _loginTemplate;
        private string _loginSuccUrl;

        /// <summary>
        /// 模板控件的Tempate
        /// </summary>
        public override ITemplate LayoutTemplate
        {
            get
            {
                // With no template assigned, it parses the default markup on each get. The result
                // is not cached. (Mono's System.Web has no TemplateParser.ParseTemplate; its ParseControl
                // compiles the markup, with line pragmas that its compiler refuses unless turned off.)
                return this._loginTemplate ??
                       new CompiledTemplateBuilder(container => container.Controls.Add(Page.ParseControl("<%@ Control LinePragmas=\"false\" %>" + LoginTemplateString)));
            }
            // Assigning null brings back the default markup.
            set { this._loginTemplate = value; }
        }

        private void RedirectPage(string userName, string url = null)
        {
            try
            {
                // A 302 that is already set means LoggedIn chose a manager URL; the one-argument
                // Redirect replays it and ends the response.
                if (Page.Response.StatusCode == (int)HttpStatusCode.Found)
                {
                    Page.Response.Redirect(Page.Response.RedirectLocation);
                }
                else
                {
                    // DestinationPageUrl falls back to a fixed path, so url and
                    // FormsAuthentication are reached only when LoginSuccUrl comes back empty, for
                    // example through an override or an empty PortalPage setting.
                    var targetUrl = !string.IsNullOrEmpty(LoginSuccUrl)
                        ? LoginSuccUrl
                        : url ?? FormsAuthentication.GetRedirectUrl(userName, false);
                    // Redirect with endResponse true throws ThreadAbortException, which is caught
                    // below so it is not logged as a failure, and raised again: the request ends here.
                    Page.Response.Redirect(targetUrl, true);
                }
            }
            catch (ThreadAbortException)
            {
                // (.NET raises it again by itself at the end of this block; Mono now and then does
                // not, and the Login control then redirects to DestinationPageUrl instead.)
                throw;
            }
        }

        /// <summary>
        /// The setter discards values, so a DestinationPageUrl set in markup has no effect.
        /// </summary>
        public override string DestinationPageUrl
        {
            get
            {
                // Null only when the PortalPage key is absent; an empty value is returned as it
                // is.
                return ConfigurationManager.AppSettings["PortalPage"] ?? "/desktop/portal/BRALETRO/MainDefault.aspx";
            }
            set { }
        }
    }
}
