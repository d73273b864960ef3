/*
 * Runs end-to-end HTTP tests against the example site. Site is shared by the "WebSite" collection:
 * it runs the start script once, takes the root URL from the output line that begins with "site ",
 * and runs the stop script on dispose or when start fails. Browser keeps one cookie jar per
 * simulated user and turns automatic redirects off, so every hop is recorded. Follow chains Get
 * calls, and LogIn posts the login page's hidden ASP.NET fields together with the credentials.
 * WebSiteTests checks paths, statuses, cookies and bodies of form login, config lookups, themes,
 * script references, a user control, single sign-on and log-out.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace RENLAVIK.Web.Tests
{
    /// <summary>
    /// The example site (examples/WebSite), started for the whole run with its start script
    /// (nginx, fastcgi-mono-server4, the stand-in sign-in server) and stopped with its stop script.
    /// Its collection runs after or before the "Web" one, never with it: both use the stand-in's ports.
    /// </summary>
    public sealed class Site : IDisposable
    {
        /// <summary>
        /// Base URI for every relative URL a Browser requests; it is set only in the constructor.
        /// </summary>
        public Uri Root { get; private set; }

        public Site()
        {
            // Starting nginx and the servers may be slow, so the script gets up to 240 seconds.
            var output = Run("start.sh", 240);
            // The script announces the site as "site <url>"; Substring(5) below drops that prefix.
            var line = output.Split('\n').FirstOrDefault(l => l.StartsWith("site "));
            if (line == null)
            {
                // Stopping on failure tears down whatever the script did start before the
                // exception reaches xUnit.
                Run("stop.sh", 60);
                throw new InvalidOperationException("the example site did not start: " + output);
            }
            Root = new Uri(line.Substring(5).Trim());
        }

        public void Dispose()
        {
            Run("stop.sh", 60);
        }

        /// <summary>Runs a script of examples/WebSite on the test run's build (bin/CONFIGURATION/net48), with a time limit.</summary>
        private static string Run(string script, int seconds)
        {
            var dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
            // Walks up from the test's base directory until a folder holds examples/WebSite with
            // the script.
            while (!File.Exists(Path.Combine(dir.FullName, "examples", "WebSite", script)))
                dir = dir.Parent;
            // The path is quoted so that a directory with spaces stays one argument to bash.
            var info = new ProcessStartInfo("bash", "\"" + Path.Combine(dir.FullName, "examples", "WebSite", script) + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
                RedirectStandardError = true
            };
            info.EnvironmentVariables["SITE_BUILD"] = "0";
            // For a base directory ending in bin/Release/net48/, trimming the slash and taking the
            // parent's name gives "Release".
            info.EnvironmentVariables["SITE_CONFIGURATION"] = Path.GetFileName(Path.GetDirectoryName(AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/', '\\')));
            using (var process = Process.Start(info))
            {
                // Both pipes are drained at once, so a full stderr or stdout buffer cannot block
                // the script while WaitForExit waits.
                var output = process.StandardOutput.ReadToEndAsync();
                var error = process.StandardError.ReadToEndAsync();
                // On timeout the script is killed and a marker is returned; Site's constructor
                // then finds no "site " line and fails.
                if (!process.WaitForExit(seconds * 1000))
                {
                    process.Kill();
                    return script + " timed out";
                }
                // Standard output comes first, then standard error, in one string.
                return output.Result + error.Result;
            }
        }
    }

    /// <summary>
    /// xUnit creates one Site for all classes in this collection and disposes it after the last of
    /// them.
    /// </summary>
    [CollectionDefinition("WebSite")]
    public class WebSiteCollection : ICollectionFixture<Site>
    {
    }

    /// <summary>A browser on the example site: its own cookies, redirects followed one by one.</summary>
    public class Browser
    {
        private readonly Uri _root;
        /// <summary>
        /// Public so that tests can read cookies by name through Cookie.
        /// </summary>
        public readonly CookieContainer Cookies = new CookieContainer();

        public Browser(Site site)
        {
            _root = site.Root;
        }

        public class Page
        {
            public Uri Url;
            public int Status;
            public string Location;
            public string ContentType;
            public string Body;

            /// <summary>Where a redirect points.</summary>
            public Uri Target
            {
                // Location is resolved against the page's URL: from /sub/, "sso/login.aspx" gives
                // /sub/sso/login.aspx, and an absolute Location is kept as it is.
                get { return new Uri(Url, Location); }
            }
        }

        public Page Get(string url, string form = null)
        {
            var request = (HttpWebRequest)WebRequest.Create(new Uri(_root, url));
            request.CookieContainer = Cookies;
            // With redirects off, each 302 is returned as its own Page instead of being followed.
            request.AllowAutoRedirect = false;
            request.Timeout = request.ReadWriteTimeout = 60000;
            if (form != null)
            {
                request.Method = "POST";
                // Without Expect100Continue the body is sent with the headers, with no wait for a
                // 100 Continue reply.
                request.ServicePoint.Expect100Continue = false;
                request.ContentType = "application/x-www-form-urlencoded";
                var bytes = Encoding.UTF8.GetBytes(form);
                using (var stream = request.GetRequestStream())
                    stream.Write(bytes, 0, bytes.Length);
            }
            HttpWebResponse response;
            try
            {
                response = (HttpWebResponse)request.GetResponse();
            }
            catch (WebException e) when (e.Response != null)
            {
                response = (HttpWebResponse)e.Response;
            }
            using (response)
            using (var reader = new StreamReader(response.GetResponseStream()))
                return new Page { Url = request.RequestUri, Status = (int)response.StatusCode, Location = response.Headers["Location"], ContentType = response.ContentType, Body = reader.ReadToEnd() };
        }

        /// <summary>Every page on the way, the last one not a redirect.</summary>
        public List<Page> Follow(string url, string form = null)
        {
            var pages = new List<Page> { Get(url, form) };
            // Stops at the first page that is not a 302, or once 15 pages are collected; in that
            // case the last page may still be a redirect.
            while (pages.Last().Status == 302 && pages.Count < 15)
                pages.Add(Get(pages.Last().Target.ToString()));
            return pages;
        }

        /// <summary>Submits the FormLogin of the login page at url (as shown, or shown now).</summary>
        public List<Page> LogIn(string url, string loginId, string password, Page shown = null)
        {
            // Passing a page already shown saves a request and keeps that page's hidden field
            // values; the form is then posted to shown.Url, so url may be null.
            shown = shown ?? Get(url);
            // Captures hidden inputs whose names begin with "__" and whose attributes appear in
            // the order name, id, value.
            var fields = Regex.Matches(shown.Body, "<input type=\"hidden\" name=\"(__\\w+)\" id=\"\\w+\" value=\"([^\"]*)\"")
                .Cast<Match>().ToDictionary(m => m.Groups[1].Value, m => m.Groups[2].Value);
            // These are the posted names of the login control's fields; including the button name
            // makes ASP.NET treat the post as a click of that button.
            fields["Login$UserName"] = loginId;
            fields["Login$Password"] = password;
            fields["Login$btnLogin"] = "登 录";
            // Values are percent-escaped, names are sent as they are, and the list ends with the
            // page after the last redirect.
            return Follow(shown.Url.ToString(), string.Join("&", fields.Select(f => f.Key + "=" + Uri.EscapeDataString(f.Value))));
        }

        public string Cookie(string name)
        {
            // Only cookies that apply to the site's root are looked up.
            var cookie = Cookies.GetCookies(_root)[name];
            return cookie == null ? null : cookie.Value;
        }
    }

    [Collection("WebSite")]
    public class WebSiteTests
    {
        private readonly Site _site;

        public WebSiteTests(Site site)
        {
            _site = site;
        }

        private static string Path(Browser.Page page)
        {
            // AbsolutePath leaves out the query, so pages are compared by path alone.
            return page.Url.AbsolutePath;
        }

        [Fact]
        public void W01_LogInWithFormLogin()
        {
            var browser = new Browser(_site);
            var login = browser.Get("default.aspx");
            Assert.Contains("onclick=\" if (confirm('是否退出系统?')) window.close(); \"", login.Body);

            // A refused login posts the page fetched above, using its hidden fields.
            var refused = browser.LogIn("default.aspx", "zhang", "W01-wrong", login);
            // A refused login redisplays the form with status 200 and no redirect.
            Assert.Equal(200, refused.Single().Status);
            Assert.Contains("密码错误", refused.Single().Body);

            var pages = browser.LogIn("default.aspx", "zhang", "zhang-pass");
            // A successful login posts to default.aspx and makes one redirect to the portal.
            Assert.Equal(new[] { "/default.aspx", "/portal.aspx" }, pages.Select(Path));
            Assert.Contains("<p id=\"user\">张三 (办公室)</p>", pages.Last().Body);
            // a manager (role 96) goes to ManagerRedirectUrl
            pages = new Browser(_site).LogIn("default.aspx", "admin", "admin-pass");
            Assert.Equal(new[] { "/default.aspx", "/manage.aspx" }, pages.Select(Path));
            Assert.Contains("management: 管理员", pages.Last().Body);
            // a local LoginSuccRedirectUrl in the query string, here one starting with "/"
            pages = new Browser(_site).LogIn("default.aspx?LoginSuccRedirectUrl=/control.aspx", "zhang", "zhang-pass");
            // The local target from the query string replaces the portal as the redirect after
            // sign-in.
            Assert.Equal(new[] { "/default.aspx", "/control.aspx" }, pages.Select(Path));
        }

        [Fact]
        public void W08_AppWebConfigValueOfTheMainApplication()
        {
            var browser = new Browser(_site);
            browser.LogIn("default.aspx", "zhang", "zhang-pass");
            // the sub-application asks the main one (WebRoot "/") on the site's port, once per key
            var keys = new[] { "Theme", "DefaultOrgId", "PortalPage" };
            // Each key is one request to the sub page, which writes the value inside the p element
            // with id "config"; the regex takes that text.
            Assert.Equal(new[] { "Default", "ORG1", "~/portal.aspx" }, keys.Select(key => Regex.Match(browser.Get("sub/default.aspx?config=" + key).Body, "<p id=\"config\">(.*)</p>").Groups[1].Value));
        }

        [Fact]
        public void W09_ThemedPageAndThemeCss()
        {
            var browser = new Browser(_site);
            var page = browser.Get("default.aspx").Body;
            Assert.Contains("<link href=\"App_Themes/Default/style.css\" type=\"text/css\" rel=\"stylesheet\" />", page);
            Assert.Contains("<link href=\"/theme.axd?theme=Default\" type=\"text/css\" rel=\"stylesheet\" />", page);

            var css = browser.Get("theme.axd?theme=Default");
            Assert.Equal("text/css", css.ContentType);
            Assert.Contains(".banner { font-size: 18px; padding: 4px; }", css.Body);
            var image = Regex.Match(css.Body, @"url\(([^)]*)\)").Groups[1].Value;
            // The url() in the CSS keeps its doubled slash, and it resolves against theme.axd's
            // root path.
            Assert.Equal("App_Themes/Default//images/logo.png", image);
            Assert.Equal("image/png", browser.Get(image).ContentType);
        }

        [Fact]
        public void W10_ScriptAndStyleReferencesWrittenOnce()
        {
            var page = new Browser(_site).Get("scripts.aspx").Body;
            // Takes every script src and link href in document order, so the assertion checks both
            // their order and that none appears twice.
            var references = Regex.Matches(page, "<(?:script src|link href)=\"([^\"]*)\"").Cast<Match>().Select(m => m.Groups[1].Value);
            Assert.Equal(new[]
            {
                "/JsLib/jquery.min.js", "/JsLib/jquery.easyui.min.js", "/JsLib/easyui-lang-zh_CN.js", // ScriptRegister and the language script
                "App_Themes/Default/style.css", // the page's theme
                "/JsLib/jEasyUI.ExtendJs/default.js", "/JsLib/jEasyUI.ExtendJs/PageCommon.js", // JEasyUiScriptRef
                "/JsLib/jquery-ui-1.9.1.js", "/App_Themes/Default/jquery-ui-1.9.1.custom.css", // JQueryUiResourceRef
                "/theme.axd?theme=Default" // ThemeRegistr
            }, references);
        }

        [Fact]
        public void W11_UserControlOnWebControlBase()
        {
            var browser = new Browser(_site);
            // Query parameters set the control's properties; the unknown one is expected to leave
            // the output unchanged.
            var page = browser.Get("control.aspx?ReadOnly=true&Required=true&Visibled=false&W11-unknown=x").Body;
            Assert.Contains("<div class=\"box\" id=\"Box\" style=\"width:120px\" contenteditable=\"true\" data-required=\"true\" data-visibled=\"false\" data-init=\"True\">W11 box</div>", page);
            Assert.Contains("Title=W11 box; Width=120; Note=not listed; DesignMode=False", page);

            page = browser.Get("control.aspx?Action=design").Body;
            // In design mode the control renders a text input listing its indexed properties
            // instead of its box.
            Assert.Contains("<input type='text' id='Box' IndexPropertyList='Title,Width' value='Box'></input>", page);
            Assert.DoesNotContain("class=\"box\"", page);
        }

        [Fact]
        public void W12_SingleSignOnFromTheSubApplication()
        {
            var browser = new Browser(_site);
            var pages = browser.Follow("sub/");
            // An anonymous visit to the sub-application goes through its SSO login and the main
            // SSO pages, and ends at the main login page.
            Assert.Equal(new[] { "/sub/", "/sub/sso/login.aspx", "/sso/redirect.aspx", "/sso/ssoservice.aspx", "/default.aspx" }, pages.Select(Path));

            // The login page is the last one reached, so no URL is given and its own URL is used
            // for the post.
            pages = browser.LogIn(null, "zhang", "zhang-pass", pages.Last());
            // After sign-in, the chain goes back through ssoservice and sign.aspx to the
            // sub-application's start page.
            Assert.Equal(new[] { "/default.aspx", "/sso/ssoservice.aspx", "/sso/sign.aspx", "/sub/" }, pages.Select(Path));
            Assert.Equal(200, pages.Last().Status);
            Assert.Contains("<p id=\"user\">zhang: 张三</p>", pages.Last().Body);
            // The sub-application now keeps its own signed-in state for direct requests.
            Assert.Equal(200, browser.Get("sub/default.aspx").Status);
        }

        [Fact]
        public void W13_SingleLogOut()
        {
            var browser = new Browser(_site);
            browser.LogIn("default.aspx", "zhang", "zhang-pass");
            Assert.Equal(200, browser.Get("sub/default.aspx").Status);

            Assert.Equal(200, browser.Get("sso/logout.aspx").Status);
            // The main application's log-out sets the session cookie to an empty value.
            Assert.Equal("", browser.Cookie("RENLAVIK_SessionId"));
            // After log-out, each application redirects to its own login entry.
            Assert.Equal("/sub/sso/login.aspx", browser.Get("sub/default.aspx").Target.AbsolutePath);
            Assert.Equal("/default.aspx", browser.Get("portal.aspx").Target.AbsolutePath);
        }

        [Fact]
        public void W14_ApplicationListFromTheConfigServiceAndTheConfigFile()
        {
            var browser = new Browser(_site);
            // the main application (from the config service: Main at "/") signs in at its ssoservice
            Assert.StartsWith("/sso/ssoservice.aspx?returnurl=", browser.Get("sso/redirect.aspx?returnurl=W14.aspx").Target.PathAndQuery);

            // the sub-application (configs/AppList.Config: Main at "/", Sub at "/sub/") is not the
            // main one: its log-out keeps the session
            browser.LogIn("default.aspx", "zhang", "zhang-pass");
            // Recorded so the sub-application's log-out can be shown to leave the cookie as it
            // was.
            var session = browser.Cookie("RENLAVIK_SessionId");
            Assert.Equal(200, browser.Get("sub/sso/logout.aspx").Status);
            Assert.Equal(session, browser.Cookie("RENLAVIK_SessionId"));
            // The cookie is unchanged, yet the test expects portal.aspx to answer with a 302.
            Assert.Equal(302, browser.Get("portal.aspx").Status);
        }
    }
}
