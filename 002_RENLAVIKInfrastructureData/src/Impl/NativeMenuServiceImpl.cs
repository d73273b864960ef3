/*
 * Reads the WebMenu table and returns menus as MenuDTO, or as SSOMenuDTO from a raw hierarchical
 * SQL query. Each method opens its own context from DbFactory and materialises its results with
 * ToList before the using block disposes that context. getMenuItem is the shared entity-to-DTO
 * mapping for the three LINQ-based methods.
 */
using System.Collections.Generic;
using System.Linq;
using System.Data.Entity;
using TAP.Infrastructure.Data;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Enums;
using RENLAVIK.InfrastructureData.PartialInterface;
using TAP.Persistence;
using TAP.Utility;

namespace RENLAVIK.InfrastructureData.Impl
{
    internal class NativeMenuServiceImpl : IMenuService
    {
        /// <summary>
        /// Walks the tree from ownerid = 0 through CONNECT BY, joined to APPLICATIONCONFIG so that
        /// menus without a matching appcode are dropped. The CASE branches are tried in order:
        /// hrefs starting with HTTP in any case, or with '/', are kept; other apps prefix their
        /// webroot; Main gets '~/', so 'a/x.aspx' becomes '~/a/x.aspx'. path joins ids from the
        /// root down: ids 1 then 5 give ',M1,M5', which is trimmed to 'M1,M5' and ends with ','.
        /// </summary>
        private const string GET_ALLMENU_SQL = @"select MENUID,
        case
          when instr(upper(menuhref),'HTTP')= 1 then menuhref
           when instr(menuhref, '/') = 1 then menuhref
             when b.appCode <> 'Main' then b.webroot || menuhref
               when b.appCode = 'Main' and menuhref is not null  then '~/' || menuhref
                 when menuhref is null then menuhref
             end menuhref,
        MENUVALUE,
        OWNERID,
        MENUNAME,
        TARGET,
        right,
        ORDERBY,
        HELPURL,
        IMGURL,
        VISIABLE,
        ltrim(sys_connect_by_path(menuid, ',M'), ',') || ',' path,
        level from webmenu m inner join APPLICATIONCONFIG b on m.appcode = b.appcode start with ownerid = 0 connect by  ownerid = prior menuid";

        IList<MenuDTO> IMenuService.GetAllMenus()
        {
            using (var dbcontext = DbFactory.Instance.GetDbContext())
            {
                var list = dbcontext.List<WebMenu>().ToList();
                // No ordering is applied here, unlike GetChildrenMenus.
                return list.Select(getMenuItem).ToList();
            }
        }

        IList<MenuDTO> IMenuService.GetChildrenMenus(string menuid)
        {
            var id = Cast.To<long>(menuid);

            using (var dbcontext = DbFactory.Instance.GetDbContext())
            {
                var list = dbcontext.List<WebMenu>(x => x.SuperId == id).ToList();
                return list.Select(getMenuItem).OrderBy(x=>x.OrderBy).ToList();
            }
        }

        MenuDTO IMenuService.GetMenu(string menuid)
        {
            var id = Cast.To<long>(menuid);

            using (var dbcontext = DbFactory.Instance.GetDbContext())
            {
                var m = dbcontext.List<WebMenu>(x => x.Id == id).FirstOrDefault();
                // An unknown id gives null.
                return m == null ? null : getMenuItem(m);
            }
        }

        /// <summary>
        /// The numeric Id and SuperId are turned into strings for MenuId and OwnerId.
        /// </summary>
        private MenuDTO getMenuItem(WebMenu m)
        {
            return new MenuDTO
            {
                MenuHref = m.MenuHref,
                MenuId = m.Id.ToString(),
                MenuName = m.MenuName,
                OrderBy = m.OrderBy,
                OwnerId = m.SuperId.ToString(),
                Right = m.Right,
                Target = m.Target,
                Visiable = m.Visiable,
                ImgUrl = m.ImgUrl
            };
        }

        IList<SSOMenuDTO> IMenuService.GetSSOMenus()
        {
            using (IEfContext context = DbFactory.Instance.GetDbContext())
            {
                return context.SqlQuery<SSOMenuDTO>(GET_ALLMENU_SQL)
                       .ToList();
                 
            }
        }
    }
}
