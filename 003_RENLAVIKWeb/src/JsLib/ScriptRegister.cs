using System.Collections.Generic;
using System.Web.UI;
using RENLAVIK.Web.Controls;

namespace Talmenix.Lib.JsLib
{
    /// <summary>
    /// The script library's base references, jQuery and easyUI, written once per page; "@" is the
    /// library's root folder (see ClientScriptManagerExtensions.WriteJsLink).
    /// </summary>
    [ToolboxData("<{0}:ScriptRegister runat=server></{0}:ScriptRegister>")]
    public class ScriptRegister : ScriptRef
    {
        private static readonly IList<ResourceItem> StandJsLib = new[]{
             new ResourceItem("jquery","@/jquery.min.js")
            ,new ResourceItem("jquery.easyui","@/jquery.easyui.min.js")
        };

        protected override IList<ResourceItem> ResourceDictionary
        {
            get { return StandJsLib; }
        }
    }
}
