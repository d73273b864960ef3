/*
 * Abstract control that renders links for the resources a subclass lists: script links always, and
 * stylesheet links only when RegScriptTheme is true. Each stylesheet key is recorded as an empty
 * startup script, so another control of the same concrete type on the page skips stylesheets
 * already written. Paths that begin with "#" or hold "{0}" are rewritten into the page theme
 * folder.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.UI;
using System.Web.UI.WebControls;
using TAP.Utility;
using RENLAVIK.Web.Common;

namespace RENLAVIK.Web.Controls
{
    [ToolboxData("<{0}:ScriptRef runat=server></{0}:ScriptRef>")]
    public abstract class ScriptRef : WebControl
    {
        protected abstract IList<ResourceItem> ResourceDictionary { get; }

        private IDictionary<string, string> JScriptList
        {
            // Both lists go through ToDictionary, so duplicate keys within one type of resource
            // throw at render time.
            get { return ResourceDictionary.Where(item => item.Type == EnumResourceType.JavaScript).ToDictionary(r => r.Key, r => r.Path); }
        }

        private IEnumerable<KeyValuePair<string, string>> CssList
        {
            get { return ResourceDictionary.Where(item => item.Type == EnumResourceType.Css).ToDictionary(r => r.Key, r => r.Path); }
        }

        protected virtual bool RegScriptTheme
        {
            get { return AppSettingCache.Get("RegScriptTheme", false); }
        }

        protected override void Render(HtmlTextWriter writer)
        {
            Page.ClientScript.WriteJsLink(writer, JScriptList);
            if (!RegScriptTheme) return;

            // The check is keyed by GetType(), so only controls of the same concrete type share
            // these marks; for example, two JQueryUiResourceRef controls write the theme
            // stylesheet once.
            var csslist = CssList
                            .Where(pair => !Page.ClientScript.IsStartupScriptRegistered(GetType(), pair.Key));
            foreach (var current in csslist)
            {
                writer.WriteLine("<link href=\"{0}\" type=\"text/css\" rel=\"stylesheet\" />", FormatThemePath(current.Value));
                //注册一个空的js避免额外的加载
                Page.ClientScript.RegisterStartupScript(GetType(), current.Key, string.Empty);
            }

        }


        private string FormatThemePath(string themePath)
        {
            // For example, "#{0}/jquery-ui-1.9.1.custom.css" on theme "Blue" gives
            // "/App_Themes/Blue/jquery-ui-1.9.1.custom.css"; a null theme uses "Default".
            if (themePath.StartsWith("#"))
            {
                themePath = "/App_Themes/" + themePath.Substring(1);
            }
            if (themePath.Contains("{0}"))
            {
                themePath = string.Format(themePath, this.Page.Theme ?? "Default");
            }
            return themePath;
        }
    }
    
}
