/*
 * Client side of the SSO menu cache service, fetching the menu cache key and the full menu list on
 * a fresh channel per call from one static channel factory.
 */
using System.Collections.Generic;
using System.ServiceModel;
using RENLAVIK.Web.Common;
using RENLAVIK.Web.DTO;

namespace RENLAVIK.Web.Impl
{
    internal class SSOMenuCacheServiceWcf : ISSOMenuCacheService
    {
        static ChannelFactory<ISSOMenuCacheService> _channelFactory;
        static SSOMenuCacheServiceWcf()
        {
            _channelFactory = new ChannelFactory<ISSOMenuCacheService>(ServiceBindingNames.SSOMenuCacheService);
        }

        public MenuCacheRefDTO GetSSOMenuCacheKey()
        {
            return _channelFactory.OpenConnector<ISSOMenuCacheService, MenuCacheRefDTO>(channel => channel.GetSSOMenuCacheKey());
        }

        public IList<Internal.MenuItem> GetAllMenus()
        {
            // Returns the service-contract menu items; ToMenuDTO converts each one to the DTO
            // form.
            return _channelFactory.OpenConnector<ISSOMenuCacheService,IList<Internal.MenuItem>>(channel => channel.GetAllMenus());
        }
    }
}
