/*
 * Serves every CSS file of one theme folder under App_Themes as a single text/css response,
 * rewriting "images/" and "icons/" paths so they point into that folder. The theme comes from the
 * theme query value, or is "default" when that is absent. The merged CSS is cached per theme in a
 * static dictionary while EnableThemeCache is on. Per-request state lives in instance fields that
 * ProcessRequest fills and CssContent reads.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Web;
using System.Web.Configuration;
using System.Web.Compilation;
using TAP.Utility;

namespace RENLAVIK.Web
{
    /// <summary>
    /// 用于解析应用域内皮肤配置的所有样式文件，自动更新样式文件中的图片路径和图标路径
    /// 请注意：全部的图片文件和图标文件都必须放在app_themes文件夹下，子文件夹可以自己定义
    /// 同时，样式文件中的图标应用必须以"icons/"开头, 图片文件夹必须以"images/"开头
    /// 如：.GoldBeter {background:url(images/gold.gif);}   /// .Calendar { background:url(icons/calendar.png);}
    /// 然后将CSS内容返回给客户端
    /// 此功能可完全动态化，皮肤支持的动态化扩展
    /// 
    /// 使用方法：在web.config文件里添加handler
    /// --------------------------------------------
    ///     <system.web>
    ///     <httphandlers>
    ///         <add path="theme.axd" type="TAP.Web.ThemeHandler,TAP.Web.Common" verb="GET" />
    ///     </httphandlers>
    ///     </system.web>
    /// ---------------------------------
    /// </summary>
    public class ThemeHandler : IHttpHandler
    {
        /// <summary>
        /// Shared across all requests; filled only by LoadThemeCss, and only with non-empty
        /// content.
        /// </summary>
        private static IDictionary<string, string> cssCache;

        private static bool _enableCache;

        private string _themeContent = string.Empty;

        private string _themeName = string.Empty;

        static ThemeHandler()
        {
            _enableCache = AppSettingCache.Get("EnableThemeCache", true);
            cssCache = new System.Collections.Concurrent.ConcurrentDictionary<string, string>();
        }

        public void ProcessRequest(HttpContext context)
        {
            _themeName = context.Request.QueryString["theme"];
            if(string.IsNullOrEmpty(_themeName))
                _themeName = "default";

            // On a cache hit nothing is loaded and CssContent answers from the cache; with caching
            // off the dictionary stays empty, so every request reloads the files.
            if(!cssCache.ContainsKey(_themeName))
                _themeContent = LoadThemeCss(_themeName);

            context.Response.ContentType = "text/css";
            context.Response.Write(CssContent);
        }

        /// <summary>
        /// Never set, so it stays false and a handler instance is not reused across requests, which
        /// the per-request instance fields depend on.
        /// </summary>
        public bool IsReusable { get; private set; }

        private string CssContent
        {
            get { return _enableCache && cssCache.ContainsKey(_themeName) ? cssCache[_themeName] : _themeContent; }
        }

        /// <summary>
        /// 替换CSS中资源的路径
        /// </summary>
        /// <param name="cssFile">CSS文件绝对路径</param>
        /// <param name="themePath">主题的基础路径</param>
        /// <returns>修改后的CSS文本</returns>
        private string ReplaceCssContent(string cssFile, string themePath)
        {
            // sunFolder is the file path relative to the theme folder: with themePath
            // "...\App_Themes\blue" and cssFile "...\App_Themes\blue\sub\a.css" it is
            // "\sub\a.css", then "sub/", so "images/" becomes "App_Themes/blue/sub/images/".
            string sunFolder = cssFile.Replace(themePath, "");
            string themeName = themePath.Substring(themePath.LastIndexOf(Path.DirectorySeparatorChar) + 1);

            if(string.IsNullOrEmpty(sunFolder))
                sunFolder = string.Empty;
            else
            {
                sunFolder = sunFolder.Substring(0, sunFolder.LastIndexOf(Path.DirectorySeparatorChar));
                sunFolder = sunFolder.Trim(new[] {'/', '\\'}) + "/";
            }

            var contents = File.ReadAllText(cssFile, Encoding.UTF8);
            // Every occurrence is replaced, wherever it appears in the text.
            contents = contents.Replace("images/", string.Format("App_Themes/{0}/{1}images/", themeName, sunFolder));
            contents = contents.Replace("icons/", string.Format("App_Themes/{0}/{1}icons/", themeName, sunFolder));
            return contents;
        }

        /// <summary>
        /// 读入皮肤的所有CSS文件内容
        /// </summary>
        private string LoadThemeCss(string themeName)
        {
            string appThemePath = HttpContext.Current.Server.MapPath("~/App_Themes/");
            var sb = new StringBuilder();
            sb.AppendDebugFormat("/***** Load Css Date: {0}*****/\r\n", DateTime.Now);

            if (Directory.Exists(appThemePath))
            {
                // GetFullPath resolves segments such as "..", so the prefix test below rejects
                // theme names that lead outside App_Themes; such names yield empty content.
                string currentThemePath = Path.GetFullPath(Path.Combine(appThemePath, themeName));
                //获取指定的皮肤名称, 只在皮肤文件夹之内
                if (currentThemePath.StartsWith(Path.GetFullPath(appThemePath).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar) && Directory.Exists(currentThemePath))
                {
                    // Files from all subfolders are joined in the order Directory.GetFiles returns
                    // them.
                    var cssFiles = Directory.GetFiles(currentThemePath, "*.css", SearchOption.AllDirectories);
                    //循环遍历文件中的CSS文件
                    foreach (string cssFile in cssFiles)
                    {
                        sb.AppendDebugFormat("\r\n/***** Load Css File: {0} Start *****/\r\n", cssFile);
                        //获取文件内容，并进行相应的替换，替换CSS文件中的路径
                        var content = ReplaceCssContent(cssFile, currentThemePath);
                        sb.Append(content);
                        sb.AppendDebugFormat("\r\n/***** Load Css File: {0} End *****/\r\n", cssFile);
                    }
                }
            }

            var contentValue = sb.ToString();
            // Empty results are not cached, so a missing theme is looked up again on every
            // request; in a DEBUG build the date header means the text is never empty.
            if(!string.IsNullOrEmpty(contentValue) && _enableCache)
            {
                if(!cssCache.ContainsKey(themeName))
                {
                    // The second check under the lock stops two requests that load the same theme
                    // from both calling Add, which throws on a duplicate key.
                    lock(typeof(ThemeHandler))
                    {
                        if(!cssCache.ContainsKey(themeName))
                            cssCache.Add(themeName, contentValue);                        
                    }
                }
            }

            return contentValue;
        }
    }
}
