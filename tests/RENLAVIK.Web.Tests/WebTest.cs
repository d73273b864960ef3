using System;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using System.Web;
using RENLAVIK.Web.Common;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace RENLAVIK.Web.Tests
{
    /// <summary>
    /// Makes the test folder the web application's root, as an ASP.NET host would (under Mono,
    /// System.Web then reads web.config there, a copy of App.config). Starts, for the whole run,
    /// redis-server on the port of the setting Redis.ConnectionString and the stand-in sign-in
    /// server (copied next to the tests), and stops both at the end.
    /// </summary>
    public sealed class Servers : IDisposable
    {
        private readonly Process _redis;
        private readonly Process _signIn;

        public Servers()
        {
            var domain = AppDomain.CurrentDomain;
            domain.SetData(".appVPath", "/");
            domain.SetData(".appPath", domain.BaseDirectory);
            domain.SetData(".:!MonoAspNetHostedApp!:.", "yes");
            var port = int.Parse(ConfigurationManager.AppSettings["Redis.ConnectionString"].Split(':')[1]);
            _redis = StartRedis(port);
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "SignInServer.exe");
            _signIn = Type.GetType("Mono.Runtime") != null ? Start("mono", "\"" + exe + "\"") : Start(exe, "");
            var line = _signIn.StandardOutput.ReadLine();
            if (line != "SignInServer listening")
                throw new InvalidOperationException("SignInServer did not start: " + line);
        }

        /// <summary>redis-server on the loopback port, once it listens.</summary>
        internal static Process StartRedis(int port)
        {
            var redis = Start("redis-server", "--bind 127.0.0.1 --port " + port + " --save \"\" --appendonly no --loglevel warning");
            for (var i = 0; !Listening(port); i++)
            {
                if (i == 50) throw new InvalidOperationException("redis-server did not start on port " + port);
                Thread.Sleep(100);
            }
            return redis;
        }

        internal static Process Start(string file, string arguments)
        {
            return Process.Start(new ProcessStartInfo(file, arguments)
            {
                UseShellExecute = false,
                // the stand-in runs until its input closes and says when it listens; redis-server
                // writes warnings only
                RedirectStandardInput = true,
                RedirectStandardOutput = true,
                WorkingDirectory = AppDomain.CurrentDomain.BaseDirectory
            });
        }

        internal static bool Listening(int port)
        {
            try
            {
                using (new TcpClient("127.0.0.1", port)) return true;
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            _signIn.StandardInput.Close();
            _signIn.WaitForExit(5000);
            if (!_redis.HasExited)
                _redis.Kill();
        }
    }

    [CollectionDefinition("Web")]
    public class WebCollection : ICollectionFixture<Servers>
    {
    }

    /// <summary>A test of the web library, with a page request of its own.</summary>
    [Collection("Web")]
    public abstract class WebTest
    {
        /// <summary>A new request (carrying the session cookie when given), as HttpContext.Current.</summary>
        protected static HttpContext NewRequest(string sessionId = null)
        {
            var context = new HttpContext(new HttpRequest("", "http://127.0.0.1/page.aspx", ""), new HttpResponse(new StringWriter()));
            if (sessionId != null)
                context.Request.Cookies.Add(new HttpCookie(SessionHelp.SessionName, sessionId));
            HttpContext.Current = context;
            return context;
        }

        /// <summary>Signs in on a new session and starts the next request of that session.</summary>
        protected static string SignedIn(string loginId, string password)
        {
            NewRequest();
            SessionHelp.SignIn(loginId, password);
            var sessionId = SessionHelp.SessionId;
            NewRequest(sessionId);
            return sessionId;
        }
    }
}
