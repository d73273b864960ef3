/*
 * Base page that applies the theme named by the Theme app setting, "Default" if unset, and injects
 * script and theme registration controls into the head. The theme is set in OnPreInit, the only
 * stage where Page.Theme may be assigned, and a missing App_Themes folder is created first so that
 * ASP.NET can resolve the theme.
 */
using System;
using System.Web.UI;
using Talmenix.Lib.JsLib;
using TAP.Utility;
using RENLAVIK.Web.Controls;

namespace RENLAVIK.Web.Common
{
    public class ThemePage : Page
    {
        private string _theme;
        public ThemePage()
        {
            _theme = "";
        }

        protected override void OnPreInit(EventArgs e)
        {
            Theme = _theme = AppSettingCache.Get("Theme", "Default");
            var themeFolder = Server.MapPath("~/App_Themes/" + _theme);
            if (!System.IO.Directory.Exists(themeFolder))
            {
                System.IO.Directory.CreateDirectory(themeFolder);
            }

            base.OnPreInit(e);
        }

        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (Header != null)
            {
                // AddAt 0 and 1 place the two script registers ahead of any existing head content,
                // in that order; the theme register goes last.
                Header.Controls.AddAt(0, new ScriptRegister());
                Header.Controls.AddAt(1, new ExtendScriptRegister());
                Header.Controls.Add(new ThemeRegistr { ThemeName = _theme });
            }
        }
    }
}
