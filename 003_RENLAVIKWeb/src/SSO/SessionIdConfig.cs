/*
 * Reads the session-state cookie name from system.web/sessionState once, at type initialization,
 * for the handlers that read or set the session cookie.
 */
using System.Configuration;
using System.Web.Configuration;

namespace RENLAVIK.Web.SSO
{
    /// <summary>
    /// 会话Cookie名称配置
    /// </summary>
    internal static class SessionIdConfig
    {
        internal static readonly string SessionName;

        static SessionIdConfig()
        {
            var section = (SessionStateSection)ConfigurationManager.GetSection("system.web/sessionState");
            SessionName = section.CookieName;
        }
    }
}
