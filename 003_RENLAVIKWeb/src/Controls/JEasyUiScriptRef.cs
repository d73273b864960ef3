/*
 * Script-reference control whose fixed list names two EasyUI extension scripts; the inherited
 * ScriptRef rendering writes their links, and both paths end in ".js", so no stylesheets are
 * produced.
 */
using System.Collections.Generic;
using System.Web.UI;

namespace RENLAVIK.Web.Controls
{
    [ToolboxData("<{0}:jEasyUiScriptRef runat=server></{0}:jEasyUiScriptRef>")]
    public class JEasyUiScriptRef : ScriptRef
    {
        private static readonly IList<ResourceItem> StandJsLib = new[]{
             new ResourceItem("jquery.easyui.extend","@/jEasyUI.ExtendJs/default.js")
            ,new ResourceItem("jquery.easyui.extend.pager","@/jEasyUI.ExtendJs/PageCommon.js")
        };
        protected override IList<ResourceItem> ResourceDictionary
        {
            get { return StandJsLib; }
        }
    }
}
