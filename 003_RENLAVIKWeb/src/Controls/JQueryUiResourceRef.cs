/*
 * Supplies ScriptRef with a jQuery UI script and a theme stylesheet; the stylesheet's "#" and
 * "{0}" resolve to the page theme folder, and it is written only when RegScriptTheme is on.
 */
using System.Collections.Generic;

namespace RENLAVIK.Web.Controls
{
    public class JQueryUiResourceRef : ScriptRef
    {
        private static readonly IList<ResourceItem> StandJsLib = new[]{
             new ResourceItem("jquery.ui","@/jquery-ui-1.9.1.js")
            ,new ResourceItem("jquyer.ui.theme","#{0}/jquery-ui-1.9.1.custom.css")
        };

        protected override IList<ResourceItem> ResourceDictionary
        {
            get { return StandJsLib; }
        }
    }
}
