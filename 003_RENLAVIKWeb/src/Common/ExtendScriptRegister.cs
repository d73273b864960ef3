/*
 * Registers one extra script resource, the EasyUI Chinese language file, for the page head;
 * ThemePage adds it right after the standard ScriptRegister.
 */
using System.Collections.Generic;
using RENLAVIK.Web.Common;
using RENLAVIK.Web.Controls;

namespace RENLAVIK.Web.Common
{
    internal class ExtendScriptRegister : ScriptRef
    {
        protected override IList<ResourceItem> ResourceDictionary
        {
            get
            {
                return new List<ResourceItem>()
                {
                    new ResourceItem("easyui.cn", "@/easyui-lang-zh_CN.js"),
                };
            }
        }

    }
}
