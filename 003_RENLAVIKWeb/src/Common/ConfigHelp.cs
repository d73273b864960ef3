/*
 * Reads this web site's application settings and turns them into the paths and addresses the rest
 * of the site uses: portal, resource, flow and log folders, the single sign-on validation service
 * with its session and login pages, and the workflow send script. Most values are derived once,
 * when the type is first used, by the field initializers and then the static constructor. Later
 * setting changes or setter calls do not refresh anything already derived from them. A few
 * properties reread their setting on each access. Every setting read goes through
 * GetAppSettingValue. Settings of other sub-sites come from the configuration service and are kept
 * per app code.
 */
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Diagnostics;
using System.IO;
using TAP.Utility;
using TAP.Utility.Exceptions;
using TAP.Utility.Logger;
using RENLAVIK.Web.DTO;
using System.ServiceModel;
using RENLAVIK.Web.Impl;
using System.Web;
using System.Net;

namespace RENLAVIK.Web.Common
{
    public class ConfigHelp
    {
        /// <summary>
        /// These initializers run before the static constructor body, and each one reads its
        /// setting only once per AppDomain.
        /// </summary>
        private static readonly string _systemTitle = GetAppSettingValue("SystemName", "");
        /// <summary>
        /// Missing PortalPath gives VirtualPath followed by "Portal/" with nothing after it.
        /// </summary>
        private static readonly string _portalPath = EnvironmentVar.VirtualPath + "Portal/" + GetAppSettingValue("PortalPath", "");
        private static string _portalResourcePath;
        private static bool _useLocalAuthentication;
        /// <summary>
        /// Only the exact lower-case text "true" turns this on; "True" or a missing setting leave
        /// it off.
        /// </summary>
        private static bool _isSubFrame = GetAppSettingValue("IsSubFrame", "") == "true";
        private static string _userValidateServiceUrl;
        public const string BaseCss = "public.css";
        /// <summary>
        /// Always ends in "/", so callers can append file names directly.
        /// </summary>
        private static readonly string _flowControlPath = EnvironmentVar.VirtualPath + GetAppSettingValue("FlowControlPath", "") + "/";
        private static readonly string _sendJsFile;
        private static readonly string _getSessionIdPage;
        private static readonly string _getLoginPage;
        /// <summary>
        /// An exception thrown here fails the type initializer, and every later use of ConfigHelp
        /// in the AppDomain then fails as well.
        /// </summary>
        static ConfigHelp()
        {
            // Any value other than the exact text "false" means local authentication, including a
            // missing setting and "False".
            _useLocalAuthentication = GetAppSettingValue("UseLocalAuthentication", "") != "false";
            
            _userValidateServiceUrl = GetAppSettingValue("UserValidateServiceUrl", "");

            if (!_useLocalAuthentication && string.IsNullOrEmpty(_userValidateServiceUrl))
            {
                // Without local authentication, a validation URL is required.
                throw ExceptionManager.Instance.CreateException("SOLTETRO0101500014");
            }

            if (string.IsNullOrEmpty(_userValidateServiceUrl))
            {
                LoggerManager.Warn("使用本地验证，未配置单点登录验证地址，自动初始化单点登录验证地址为当前站点的webservices/uservalidateservice.asmx");
                // When local authentication is on and the URL is empty, the current site's own
                // service under localhost is used.
                _userValidateServiceUrl = "http://localhost/" + EnvironmentVar.VirtualPath + "webservices/uservalidateservice.asmx";
            }
            var sendJsSetting = ConfigurationManager.AppSettings["SendJsPath"];
            if (string.IsNullOrEmpty(sendJsSetting))
                _sendJsFile = "Workflow/jshtccss/send.js";
            else
            {
                // "Scripts/wf" becomes "Scripts/wf/send.js", while "Scripts/a.js" is kept as it
                // is; the result is later prefixed with VirtualPath in GetSendJsFile.
                _sendJsFile = sendJsSetting + (sendJsSetting.EndsWith(".js") ? string.Empty : "/send.js");
            }

            _getSessionIdPage = GetAppSettingValue("GetSessionPage", null) ?? _userValidateServiceUrl.ToLower().Replace("uservalidateservice.asmx", "getsessionid.aspx");

            _getLoginPage = GetAppSettingValue("LoginPage", null) ?? _userValidateServiceUrl.ToLower().Replace("webservices/uservalidateservice.asmx", "default.aspx");
        }

        /// <summary>
        /// 获取登录页面
        /// </summary>
        public static string GetLoginPage
        {
            get
            {
                return _getLoginPage;
            }
        }
        /// <summary>
        ///  获取用户登录页面
        /// </summary>
        public static string GetSessionPage
        {
            get
            {
                return _getSessionIdPage;
            }
        }
        /// <summary>
        /// 系统名称
        /// </summary>
        public static string SystemTitle
        {
            get
            {
                return _systemTitle;
            }
        }

        public static string SystemEnglishName
        {
            get
            {
                // Read from settings on every access, not cached.
                return GetAppSettingValue("SystemEnglishName", "");
            }
        }

        public static string FlowControlPath
        {
            get
            {
                return _flowControlPath;
            }
        }

        public static string SendJsFile
        {
            get
            {
                // Depends on the current request, so it needs HttpContext.Current.
                return GetSendJsFile();
            }
        }
        /// <summary>
        /// 获取当前站点的门户物理路径
        /// </summary>
        public static string PortalPath
        {
            get
            {
                return _portalPath;
            }
        }

        public static string PortalResourcePath
        {
            get
            {
                // Computed on first read and kept; the result is never empty, so it is computed
                // once per AppDomain.
                if (string.IsNullOrEmpty(_portalResourcePath))
                {
                    _portalResourcePath = GetAppSettingValue("PortalResourcePath", "");
                    if (string.IsNullOrEmpty(_portalResourcePath))
                    {
                        _portalResourcePath = PortalPath + "/Resource";
                    }
                    else
                    {
                        // A configured value is taken as relative to VirtualPath; without one, it
                        // falls back to the portal folder.
                        _portalResourcePath = EnvironmentVar.VirtualPath + _portalResourcePath;
                    }
                }
                return _portalResourcePath;
            }
        }

        public static string PortalResourceCssPath
        {
            get
            {
                return PortalResourcePath + "/Css/";
            }
        }

        public static string PortalResourceImagePath
        {
            get
            {
                return PortalResourcePath + "/images/";
            }
        }

        public static bool UseLocalAuthentication
        {
            get
            {
                return _useLocalAuthentication;
            }
            // Changing this later affects GetMainWebRoot, but not the session and login pages
            // derived in the static constructor.
            set
            {
                _useLocalAuthentication = value;
            }
        }

     
        public static bool IsSubFrame
        {
            get
            {
                return _isSubFrame;
            }
            set
            {
                _isSubFrame = value;
            }
        }

        public static string UserValidateServiceUrl
        {
            get
            {
                return _userValidateServiceUrl;
            }
            // Setting this does not update GetSessionPage or GetLoginPage, which were derived from
            // the value at startup.
            set
            {
                _userValidateServiceUrl = value;
            }
        }

        public static  string  DefaultDataSourceName {
            get { return GetAppSettingValue("DefaultDataSourceName",""); }
        }
        public static string FlowImagePath
        {
            get
            {
                // The setting is read twice per access; an empty value falls back to
                // "WorkFlow/images".
                return EnvironmentVar.VirtualPath + (string.IsNullOrEmpty(GetAppSettingValue("FlowImagePath", "")) ? "WorkFlow/images" : GetAppSettingValue("FlowImagePath", ""));
            }
        }

        /// <summary>
        /// 获取日志存放路径
        /// </summary>
        public static string GetLogPath
        {
            get
            {
                string LogPath = AppDomain.CurrentDomain.BaseDirectory;
                // One folder per day, named yyyy-MM-dd, under SoltetroLog in the application base
                // directory. It is created on any read that finds it missing.
                LogPath = string.Format("{0}SoltetroLog\\{1}\\", LogPath, DateTime.Now.ToString("yyyy-MM-dd"));
                if (!Directory.Exists(LogPath))
                {
                    Directory.CreateDirectory(LogPath);
                }
                return LogPath;
            }
        }
        /// <summary>
        /// 用户登录帐号
        /// </summary>
        /// <param name="loginId"></param>
        /// <returns></returns>
        public static string GetDefaultPassword(string loginId)
        {
            // Each call creates a new service client and queries the code item again.
            var call = new ConfigServiceWcf();

            CodeItem codeItem = call.GetCodeItem("系统参数", "初始密码");
            string pwd = (codeItem == null ? "" : codeItem.CodeValue);
            if (string.IsNullOrEmpty(pwd))
            {
                // With no configured initial password, the login id itself becomes the password.
                pwd = loginId;
            }
            return pwd;
        }

        /// <summary>
        /// 获取默认部门
        /// </summary>
        /// <returns></returns>
        public static string GetDefaultOrgId()
        {
            return GetAppSettingValue("DefaultOrgId", "");
        }

        /// <summary>
        /// 主系统端口，用于获取一些间接配置
        /// </summary>
        /// <returns></returns>
        public static string GetMainWebRoot()
        {
            string mainWebRoot = GetAppSettingValue("MainWebRoot", "");
            if (string.IsNullOrEmpty(mainWebRoot))
            {
                if (UseLocalAuthentication)
                {
                    mainWebRoot = EnvironmentVar.VirtualPath;
                }
                else
                {
                    //UserValidateServiceUrl  去掉UserValidateService.asmx
                    mainWebRoot = _userValidateServiceUrl.ToLower().Replace("webservices/uservalidateservice.asmx", "");
                }
            }

            // Every "localhost" in the root is replaced with the server name of the current
            // request, so this needs HttpContext.Current; a configured MainWebRoot is treated the
            // same way.
            mainWebRoot = mainWebRoot.Replace("localhost", HttpContext.Current.Request.ServerVariables["SERVER_NAME"]);
            return mainWebRoot;
        }


        /// <summary>
        /// 获取当前应用节点的配置值
        /// </summary>
        /// <param name="name"></param>
        /// <param name="defaultValue"></param>
        public static string GetAppSettingValue(string name, string defaultValue = "")
        {
            string result;
            try
            {
                result = AppSettingCache.Get<string>(name, defaultValue);
            }
            catch
            {
                // Any exception from the cache read yields the default, so a failed read looks the
                // same as a missing setting.
                result = defaultValue;
            }
            return result;
        }
        /// <summary>
        /// 获取文件存放路径
        /// </summary>
        /// <returns></returns>
        public static string FileStorePath(string ip, string serviceName)
        {
            //读取Web端存储地址
            string path = string.Format("{0}{1}.{2}\\", GetAppSettingValue("FileStorePath"
                , GetLogPath), ip, serviceName);

            //判断网站入口的物理路径是否绝对路径
            if (path != Path.GetFullPath(path))
            {
                path = AppDomain.CurrentDomain.BaseDirectory + path;
            }
            return path;
        }

        /// <summary>
        /// Sub-site settings cached per app code, with app codes and keys compared ignoring case.
        /// Entries stay for the lifetime of the AppDomain and are never refreshed; an app code
        /// joins only once its config is found. Reads and writes hold its lock.
        /// </summary>
        private static readonly Dictionary<string, Dictionary<string, string>> AppWebConfigs = new Dictionary<string, Dictionary<string, string>>(StringComparer.OrdinalIgnoreCase);

        /// <summary>
        /// Returns one setting of the sub-site named by appCode, from the cache if present.
        /// Otherwise the sub-site's web root is looked up through the configuration service. If
        /// that root equals this site's VirtualPath, the setting comes from the local web.config;
        /// if not, it is fetched over HTTP from the sub-site's GlobalResource.aspx. An unknown app
        /// code or an empty web root throws.
        /// </summary>
        public static string GetAppWebConfigValue(string appCode, string key, bool attachWebRoot = false)
        {
            Dictionary<string, string> dict;
            // The lock is released before the fetch, so two threads missing the same key may both
            // fetch it; the later write wins.
            lock (AppWebConfigs)
            {
                dict = AppWebConfigs.GetValue(appCode, true);
                if (dict != null && dict.ContainsKey(key))
                    return dict.GetValue(key, true);
            }
            var appInfo = GetAppConfig(appCode);
            if (appInfo == null || string.IsNullOrEmpty(appInfo.WebRoot))
                throw new Exception(string.Format("无法获取{0}子系统key为{1}的web配置信息！", appCode, key));
            string value;
            if (appInfo.WebRoot.Equals(EnvironmentVar.VirtualPath, StringComparison.OrdinalIgnoreCase))
            {
                value = ConfigurationManager.AppSettings[key];
            }
            else
            {
                if (!appInfo.WebRoot.StartsWith("http", StringComparison.OrdinalIgnoreCase))
                {
                    var req = HttpContext.Current.Request;
                    appInfo.WebRoot = req.Url.GetLeftPart(UriPartial.Authority) + appInfo.WebRoot;
                }
                var uri = appInfo.WebRoot + "webServices/GlobalResource.aspx?type=getwebconfig&value=" + key;
                LoggerManager.Debug(string.Format("获取{0}子系统key={1}的web配置信息,uri={2}", appCode, key, uri));

                var webRequest = WebRequest.Create(uri);
                webRequest.Method = "Get";
                using (var sr = new StreamReader(webRequest.GetResponse().GetResponseStream()))
                    value = sr.ReadToEnd();
            }
            // An empty value stays empty, so callers can tell that the setting is missing.
            if (attachWebRoot && !string.IsNullOrEmpty(value))
            {
                value = appInfo.WebRoot + value;
            }
            lock (AppWebConfigs)
            {
                // This is checked again under the lock, because another thread may have added this
                // app code since the first check.
                dict = AppWebConfigs.GetValue(appCode, true);
                if (dict == null)
                {
                    dict = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    AppWebConfigs.Add(appCode, dict);
                }
                dict[key] = value;
            }
            return value;
        }

        private static string GetSendJsFile()
        {
            // An AppCode in the request switches to that sub-site's setting; an unknown app code
            // makes GetAppWebConfigValue throw.
            var appCode = HttpContext.Current.Request["AppCode"];
            if (!string.IsNullOrEmpty(appCode))
            {
                var sendJsSetting = GetAppWebConfigValue(appCode, "SendJsPath", true);
                if (string.IsNullOrEmpty(sendJsSetting))
                    sendJsSetting = "Workflow/jshtccss/send.js";
                else
                {
                    // The same ".js" rule as in the static constructor applies, but here the value
                    // already carries the sub-site's web root.
                    sendJsSetting += (sendJsSetting.EndsWith(".js") ? string.Empty : "/send.js");
                }
                return sendJsSetting;
            }
            return EnvironmentVar.VirtualPath + _sendJsFile;
        }

        private static ApplicationConfigDTO GetAppConfig(string appCode)
        {
            // A new service client is created for each lookup.
            var call = new ConfigServiceWcf();
            return call.GetApplicationConfig(appCode);
        }

    }
}
