/*
 * Internal ScriptRef that writes one stylesheet link to the theme handler whatever the
 * RegScriptTheme setting says. The root path and the default theme are read from settings once per
 * application domain, and ThemeName replaces the default for each instance where it is set.
 */
using System.Collections.Generic;
using TAP.Utility;

namespace RENLAVIK.Web.Controls
{
    class ThemeRegistr : ScriptRef
    {
        private static readonly string RootPath = AppSettingCache.Get("RootPath", "/");
        private static readonly string DefaultTheme = AppSettingCache.Get("Theme", "Default");

        internal string ThemeName { get; set; }

        protected override bool RegScriptTheme
        {
            get
            {
                return true;
            }
        }

        protected override IList<ResourceItem> ResourceDictionary
        {
            get
            {
                // Built fresh on each get; for example, root "/" and no ThemeName give
                // "/theme.axd?theme=Default", which is typed as CSS because it lacks a ".js"
                // ending.
                return new[]{
                    new ResourceItem(RootPath + "theme.axd?theme=" + (ThemeName??DefaultTheme))
                };
            }
        }
    }
}
