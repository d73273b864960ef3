/*
 * Declares web menu management: name lookup, all, child and typed menu listings, single fetch,
 * add, modify, delete and a name existence check, with ordering from ISaveItemOrderService.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using RENLAVIK.InfrastructureData.DTO;
using TAP.Utility.Plus4MEF;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    /// <summary>
    /// 菜单管理
    /// </summary>
    public interface IManageWebMenuService : ISaveItemOrderService,ISoltetroComponent
    {

        string GetMenuName(string menuId);


        IList<WebMenuDTO> GetAllMenus();

        IList<WebMenuDTO> GetChildrenMenus(string parentId);

        WebMenuDTO GetMenu(string menuId);

        /// <summary>
        /// Returns IEnumerable, not IList like the other listings.
        /// </summary>
        IEnumerable<WebMenuDTO> GetMenus(string menuType);

        void AddMenu(NameValueCollection data);

        void ModifyMenu(NameValueCollection data);

        void DeleteMenu(string menuId);

        bool ExistsMenuName(string name);


    }
}
