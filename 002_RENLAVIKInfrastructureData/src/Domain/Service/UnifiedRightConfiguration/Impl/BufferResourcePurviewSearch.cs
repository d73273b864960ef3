/*
 * Wraps another IResourcePurviewSearch and caches the full role and user rights in the L2 cache,
 * keyed by a prefix plus the id. Queries about a single uploaded resource go straight to the inner
 * service. Filtered and non-inherit requests start from the cached full result and apply their
 * changes to a Copy, so the cached entry keeps its full lists. User rights are always fetched from
 * the inner service with inheritance included, and includeInherit only shapes the returned copy.
 */
using System.Collections.Generic;
using System.Linq;
using TAP.Utility;
using RENLAVIK.InfrastructureData.Cache;
using RENLAVIK.InfrastructureData.Domain.Service.MsgCenter.Interface;
using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO;

using User = RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO.User;
using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration;
using Role = RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO.Role;

namespace RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.Impl
{
    /// <summary>
    /// 带有缓存的资源权限查询服务
    /// </summary>
    class BufferResourcePurviewSearch : IResourcePurviewSearch
    {
        private readonly IResourcePurviewSearch _innerService;
        private readonly IL2WithDependencyCacheProvider _cacheProvider;
        public BufferResourcePurviewSearch(IResourcePurviewSearch innerService, IL2WithDependencyCacheProvider cacheProvider)
        {
            _innerService = innerService;
            _cacheProvider = cacheProvider;
        }
       
        IList<ResourceOwnerBase> IResourcePurviewSearch.GetResourceOwners(string uploadResourceId)
        {
            //引用级 不建议缓存
            return _innerService.GetResourceOwners(uploadResourceId);
        }

        IList<User> IResourcePurviewSearch.GetResourceUsers(string uploadResourceId, params string[] orgids)
        {
            //引用级 不建议缓存
            return _innerService.GetResourceUsers(uploadResourceId,orgids);
        }

        Role IResourcePurviewSearch.GetRoleRights(string roleId)
        {
            return GetRoleAllRights(roleId);
        }

        private Role GetRoleAllRights(string roleId)
        {
            // On a miss the factory asks the inner service for the role, and the result is cached
            // under the RoleAllRight prefix followed by the role id, e.g. the prefix then 7 for
            // role 7.
            return _cacheProvider.GetValueOrDefaultCacheL2<Role>(CacheKey.Prefix.RoleAllRight + roleId, () =>
            {
                return _innerService.GetRoleRights(roleId);
            });
        }
        User IResourcePurviewSearch.GetUserRights(string userId, bool includeInherit)
        {
            return GetUserAllRights(userId, includeInherit);
        }

        private User GetUserAllRights(string userId, bool includeInherit)
        {
            // The cache entry is always built with includeInherit true, so one entry per user
            // serves both values of the flag.
            var re = _cacheProvider.GetValueOrDefaultCacheL2(CacheKey.Prefix.UserAllRight + userId,
                    () =>
                    {
                        return _innerService.GetUserRights(userId, true);
                    });
            // The lists are set on a shallow copy, so the cached object keeps the full result.
            if (!includeInherit)
            {
                re = re?.Copy();
                // Without inheritance, the computed list is replaced by the user's own purviews.
                re.ComputedResourcePurviews = re.SelfResourcePurviews;
            }
            return re;
        }

        IList<UserResourcePurview> IResourcePurviewSearch.GetResourceUserPurview(string uploadResourceId, int pageIndex, int pageSize)
        {
            //引用级 不建议缓存
            return _innerService.GetResourceUserPurview(uploadResourceId, pageIndex, pageSize);
        }

        /// <summary>
        /// The count also goes uncached, like the paged query it belongs to.
        /// </summary>
        int IResourcePurviewSearch.GetResourceUserPurviewCount(string uploadResourceId)
        {
            return _innerService.GetResourceUserPurviewCount(uploadResourceId);
        }

        User IResourcePurviewSearch.GetUserRights(string userId, string resourceType, string appCode, bool includeInherit)
        {
            // Both lists are filtered to items whose TypeTag and AppCode equal the arguments.
            // includeInherit is applied first, so with false both lists end up as the filtered own
            // purviews.
            var re = GetUserAllRights(userId, includeInherit)?.Copy();
            re.ComputedResourcePurviews = re.ComputedResourcePurviews.Where(x => x.RightResourceItem.TypeTag == resourceType && x.RightResourceItem.AppCode == appCode).ToList();
            re.SelfResourcePurviews = re.SelfResourcePurviews.Where(x => x.RightResourceItem.TypeTag == resourceType && x.RightResourceItem.AppCode == appCode).ToList();
            return re;
        }

        Role IResourcePurviewSearch.GetRoleRights(string roleId, string resourceType, string appCode)
        {
            // Same filtering as the user overload, applied to a copy of the cached role.
            var re= GetRoleAllRights(roleId)?.Copy();
            re.ComputedResourcePurviews = re.ComputedResourcePurviews.Where(x => x.RightResourceItem.TypeTag == resourceType && x.RightResourceItem.AppCode == appCode).ToList();
            re.SelfResourcePurviews = re.SelfResourcePurviews.Where(x => x.RightResourceItem.TypeTag == resourceType && x.RightResourceItem.AppCode == appCode).ToList();
            return re;
        }
    }
}
