/*
 * View model for one web menu entry, built from a WebMenu entity through the IViewModel contract.
 * Besides the entity's own values it carries SuperName, the parent menu's name, so a list can show
 * the parent's name alongside each entry.
 */
using System;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using RENLAVIK.InfrastructureData.Entity;
using TAP.Utility;

namespace RENLAVIK.InfrastructureData.DTO{
	///	<summary>
	/// 菜单的数据传输类。
	///	</summary>
	public class WebMenuDTO : IViewModel<WebMenu, WebMenuDTO> {
        #region IViewModel<WebMenu,WebMenuDTO> Members
        public long Id {get; set; }

        public string MenuHref { get; set; }

        public string MenuValue { get; set; }

        public long? SuperId { get; set; }

        public string SuperName { get; set; }

        public string MenuName { get; set; }

        public string Target { get; set; }

        public string Right { get; set; }

        public int OrderBy { get; set; }

        public string HelpUrl { get; set; }

        public string Remark { get; set; }

        public string ImgUrl { get;  set; }

        public string AppCode { get; set; }

        public string AppName { get; set; }

        public string MenuImg { get; set; }

        public string Type { get; set; }

        public string Visiable { get; set; }

        /// <summary>
        /// Explicit interface implementation, so it is reachable only through an
        /// IViewModel&lt;WebMenu, WebMenuDTO&gt; reference. Copy fills the properties, then
        /// SuperName is set from the parent menu, or to an empty string when there is none.
        /// </summary>
        WebMenuDTO IViewModel<WebMenu, WebMenuDTO>.CreateInstance(WebMenu entity, params object[] para)
        {
            var result = entity.Copy<WebMenu, WebMenuDTO>();
            result.SuperName = entity.SuperMenu == null ? "" : entity.SuperMenu.MenuName;
            return result;
        } 
        #endregion
    }
}
