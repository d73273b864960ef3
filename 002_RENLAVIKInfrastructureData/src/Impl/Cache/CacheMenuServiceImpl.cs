/*
 * Serves menus from a level-two cache: the whole menu list is cached under one key, and the
 * child-menu and single-menu lookups filter that list in memory. SSO menus are cached separately
 * under their own key, sorted by OrderBy before they are stored.
 */
using System.Collections.Generic;
using System.Linq;
using RENLAVIK.InfrastructureData.Cache;
using RENLAVIK.InfrastructureData.DTO;

namespace RENLAVIK.InfrastructureData.Impl.Cache
{
    class CacheMenuServiceImpl : IMenuService
    {
        private IL2WithDependencyCacheProvider _cacheProvider;

        private IMenuService _innertService;

        public CacheMenuServiceImpl(IMenuService innertService, IL2WithDependencyCacheProvider cacheProvider)
        {
            _innertService = innertService;

            _cacheProvider = cacheProvider;
        }

        IList<MenuDTO> IMenuService.GetAllMenus()
        {
            return GetAllMenus();
        }

        IList<MenuDTO> IMenuService.GetChildrenMenus(string menuid)
        {
            // Children are the menus whose OwnerId equals the given id, sorted by OrderBy on every
            // call because the full list is stored in the inner service's order.
            return GetAllMenus()
                .Where(delegate(MenuDTO x)
                {
                    return x.OwnerId == menuid;
                })
                .OrderBy(x => x.OrderBy).ToList();
        }

        MenuDTO IMenuService.GetMenu(string menuid)
        {
            return GetAllMenus().FirstOrDefault(x => x.MenuId == menuid);
        }

        /// <summary>
        /// Every interface member reading the full list routes through here, so this is the one
        /// place the shared entry is filled from the inner service.
        /// </summary>
        private IList<MenuDTO> GetAllMenus()
        {
            return _cacheProvider.GetValueOrDefaultCacheL2(CacheKey.AllMenus, () => _innertService.GetAllMenus());
        }

        IList<SSOMenuDTO> IMenuService.GetSSOMenus()
        {
            IList<SSOMenuDTO> ssoMenus = _cacheProvider.GetValueOrDefaultCacheL2(CacheKey.SsoMenus,
                                      () => _innertService.GetSSOMenus()
                                                          .OrderBy(x => x.OrderBy)
                                                          .ToList());
            return ssoMenus;
        }
    }
}
