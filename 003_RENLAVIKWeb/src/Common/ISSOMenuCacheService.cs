/*
 * WCF contract that returns a key for the cached single-sign-on menus, and the full menu list.
 */
using System.Collections.Generic;
using System.ServiceModel;
using RENLAVIK.Web.DTO;

namespace RENLAVIK.Web.Common
{
    [ServiceContract]
    public interface ISSOMenuCacheService
    {
        [OperationContract]
        MenuCacheRefDTO GetSSOMenuCacheKey();
        [OperationContract]
        IList<RENLAVIK.Web.Internal.MenuItem> GetAllMenus();
    }
}
