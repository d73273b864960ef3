/*
 * Reads and maintains web menu records and tells the message center whenever one changes. Query
 * and edit methods open their own database context from DbFactory and convert entities to
 * WebMenuDTO through ConvertViewModel. String ids are parsed to long first, so a non-numeric id
 * throws ArgumentException before any database access. Add, modify, delete and reorder each end by
 * sending a MenuUpdateMsg with the affected id through _msgCenter.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Newtonsoft.Json;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Entity;
using TAP.Persistence;
using TAP.Utility.Plus4MEF;
using TAP.Utility;
using RENLAVIK.InfrastructureData.Domain.Service.MsgCenter.Interface;
using TAP.Infrastructure.Dependency;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Impl
{
    /// <summary>
    /// Exported under both interfaces; every member except GetMenus is implemented explicitly.
    /// </summary>
    [ExportService(typeof (IManageWebMenuService))]
    [ExportService(typeof (ISaveItemOrderService))]
    internal class NativeWebMenuService : IManageWebMenuService, ISaveItemOrderService, ISoltetroComponent
    {
        /// <summary>
        /// An id that parses but has no row returns null: "abc" throws, while "42" with no menu 42
        /// yields null.
        /// </summary>
        string IManageWebMenuService.GetMenuName(string menuId)
        {
            long id = 0;
            if (!long.TryParse(menuId, out id))
            {
                throw new ArgumentException("menuId无法转换为long");
            }
            using (var ctx = DbFactory.Instance.GetDbContext())
            {
                var p = ctx.Get<WebMenu>(x => x.Id == id);
                return p == null ? null : p.MenuName;
            }
        }

        IList<WebMenuDTO> IManageWebMenuService.GetAllMenus()
        {
            using (var ctx = DbFactory.Instance.GetDbContext())
            {
                // ToList loads the sorted entities before Select, so the DTO conversion runs in
                // memory while the context is still open.
                return ctx.List<WebMenu>().OrderBy(x => x.OrderBy).ToList().Select(x => x.ConvertViewModel<WebMenu, WebMenuDTO>()).ToList();
            }
        }

        IList<WebMenuDTO> IManageWebMenuService.GetChildrenMenus(string parentId)
        {
            long id = 0;
            if (!long.TryParse(parentId, out id))
            {
                throw new ArgumentException("menuId无法转换为long");
            }
            using (var ctx = DbFactory.Instance.GetDbContext())
            {
                // Only direct children, matched by SuperId, in ascending OrderBy; a parent without
                // children gives an empty list.
                return ctx.List<WebMenu>(x => x.SuperId == id).OrderBy(x => x.OrderBy).ToList().Select(x => x.ConvertViewModel<WebMenu, WebMenuDTO>()).ToList();
            }
        }

        WebMenuDTO IManageWebMenuService.GetMenu(string menuId)
        {
            long id = 0;
            if (!long.TryParse(menuId, out id))
            {
                throw new ArgumentException("menuId无法转换为long");
            }
            using (var ctx = DbFactory.Instance.GetDbContext())
            {
                var p = ctx.Get<WebMenu>(x => x.Id == id);
                return p == null ? null : p.ConvertViewModel<WebMenu, WebMenuDTO>();
            }
        }

        bool IManageWebMenuService.ExistsMenuName(string name)
        {
            using (var ctx = DbFactory.Instance.GetDbContext())
            {
                return ctx.List<WebMenu>(x => x.MenuName == name).ToList().Count > 0;
            }
        }

        void IManageWebMenuService.AddMenu(NameValueCollection data)
        {
            if (data == null)
            {
                throw new NullReferenceException("添加菜单时传入空值");
            }
            var t = data.Convert<WebMenu>();
            using (var ctx = DbFactory.Instance.GetDbContext())
            {
                // The id comes from the S_WEBMENU sequence, not from the submitted data;
                // long.Parse throws if the sequence value is not numeric.
                t.Id = long.Parse(ctx.GetSeqNextVal("S_WEBMENU"));
                // Every new menu starts at OrderBy 99, so the sorted lists place it after siblings
                // ordered 1, 2 or 3.
                t.OrderBy = 99;
                ctx.Add(t);
                _msgCenter.SendMsg(this,new MenuUpdateMsg
                {
                    MenuId = t.Id.ToString()
                });
            }
        }

        void IManageWebMenuService.ModifyMenu(NameValueCollection data)
        {
            long id = 0;
            if (!long.TryParse(data["Id"], out id))
            {
                throw new ArgumentException("Id值不正确");
            }
            using (var ctx = DbFactory.Instance.GetDbContext())
            {
                var oldT = ctx.Get<WebMenu>(x => x.Id == id);
                if (oldT == null)
                {
                    throw new ArgumentException("没有找到对应id的数据，更新失败");
                }
                // Submitted values overwrite the loaded entity before saving, so an unknown id
                // fails above rather than inserting a new row.
                oldT.FillValue(data);
                ctx.Save(oldT);
                _msgCenter.SendMsg(this,new MenuUpdateMsg
                {
                    MenuId = oldT.Id.ToString()
                });
            }
        }

        void IManageWebMenuService.DeleteMenu(string menuId)
        {
            long id = 0;
            if (!long.TryParse(menuId, out id))
            {
                throw new ArgumentException("id值不是数字");
            }
            using (var ctx = DbFactory.Instance.GetDbContext())
            {
                var p = ctx.Get<WebMenu>(x => x.Id == id);
                if (p == null)
                {
                    throw new ArgumentException("没有找到指定id的数据");
                }
                // Deletion is refused while any menu has this one as SuperId, so a menu tree has
                // to be removed leaves first.
                if (ctx.List<WebMenu>(x => x.SuperId == id).Count() != 0)
                {
                    throw new ArgumentException("无法删除，此菜单下存在下级菜单。");
                }
                ctx.Del(p);
                _msgCenter.SendMsg(this,new MenuUpdateMsg
                {
                    MenuId = p.Id.ToString()
                });
            }
        }

        void ISaveItemOrderService.OrderItem(string parentId, string[] orderIds)
        {
            // StaticSaveItemOrder applies the ordering for WebMenu with long keys; then one
            // MenuUpdateMsg follows per entry in orderIds, carrying each id string as given.
            StaticSaveItemOrder.OrderItem<WebMenu, long>(orderIds);
            orderIds.ForEach(x => _msgCenter.SendMsg(this,new MenuUpdateMsg
            {
                MenuId = x
            }));
        }

        /// <summary>
        /// A null or empty menuType returns every menu, otherwise only menus whose Type matches;
        /// neither branch sorts by OrderBy, unlike GetAllMenus.
        /// </summary>
        public IEnumerable<WebMenuDTO> GetMenus(string menuType)
        {
            using (var ctx = DbFactory.Instance.GetDbContext())
            {
                if(string.IsNullOrEmpty(menuType)){
                    var menus = ctx.List<WebMenu>();
                    return menus == null ? null : menus.ToList().Select(x=>x.ConvertViewModel<WebMenu,WebMenuDTO>()).ToList();
                }else{
                    var menus = ctx.List<WebMenu>(x=>x.Type == menuType);
                    return menus == null ? null : menus.ToList().Select(x=>x.ConvertViewModel<WebMenu,WebMenuDTO>()).ToList();
                }
            }
        }

        /// <summary>
        /// Resolved from the dependency container as each service instance is constructed, and used
        /// by all four write paths.
        /// </summary>
        private readonly IMsgCenter _msgCenter =
            DependencyContainerFactory.Resolve<IMsgCenter>();
    }
}
