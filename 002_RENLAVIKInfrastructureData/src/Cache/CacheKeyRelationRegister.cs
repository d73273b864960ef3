/*
 * Maps cache-key prefixes to functions that take a freshly built value and list the keys that
 * value depends on. The static constructor fills the table once, and GetDependentingKeys reads it.
 * The L2 cache extensions pass its result to the provider, and the memory provider records the new
 * key as a dependent of each listed key. Removing a listed key later therefore removes the
 * dependent too. Registered keys are matched as prefixes, while the dependency keys they return
 * are exact keys.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Domain.Service.UnifiedRightConfiguration.DTO;

namespace RENLAVIK.InfrastructureData.Cache
{
    public static class CacheKeyRelationRegister
    {
        #region Static Fields

        /// <summary>
        /// Maps a registered key or prefix to a Func&lt;T, IList&lt;string&gt;&gt;, stored as
        /// Delegate so one table can hold functions over different value types.
        /// </summary>
        private static readonly Dictionary<string, Delegate> _regTable;

        #endregion

        #region Constructors

        static CacheKeyRelationRegister()
        {
            _regTable = new Dictionary<string, Delegate>();
            RegisterAllRelation();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns an empty list when no registered key is a prefix of key. When several are, each
        /// match overwrites the previous result, so only one list comes back.
        /// </summary>
        public static IList<string> GetDependentingKeys<T>(string key, T cacheValue)
        {
            IList<string> result = new List<string>();

            foreach (string k in _regTable.Keys)
            {
                if (key.StartsWith(k))
                {
                    // DynamicInvoke needs cacheValue to fit the delegate's parameter type; a value
                    // of another type makes it throw.
                    result = (IList<string>)_regTable[k].DynamicInvoke(cacheValue);
                }
            }

            return result;
        }

        private static void RegisterAllRelation()
        {
            AddOrReplaceRelation<IList<CodeDTO>>(CacheKey.Prefix.Codes, x => new List<string>());
            AddOrReplaceRelation<IList<ApplicationConfigDTO>>(CacheKey.AllApplicationConfigs, x => new List<string>());
            AddOrReplaceRelation<IList<MenuDTO>>(CacheKey.AllMenus, x => new List<string>());
            AddOrReplaceRelation<object>(CacheKey.SsoMenus, x => new[] { CacheKey.AllMenus });
            // The two district keys list each other, so removing either one removes both.
            AddOrReplaceRelation<IList<DistrictDTO>>(CacheKey.AllDistrict, x => new[] { CacheKey.AllDistrict4Business });
            AddOrReplaceRelation<IList<DistrictDTO>>(CacheKey.AllDistrict4Business, x => new[] { CacheKey.AllDistrict });
            // These entries form a chain: removing AllDistrict removes AllOrganise, which in turn
            // removes AllDepartment and any organisation-user entries that listed it.
            AddOrReplaceRelation<IList<OrganiseDTO>>(CacheKey.AllOrganise, x => new[] { CacheKey.AllDistrict4Business, CacheKey.AllDistrict });
            AddOrReplaceRelation<IList<DepartmentDTO>>(CacheKey.AllDepartment, x => new[] { CacheKey.AllOrganise });
            AddOrReplaceRelation<IList<UserDTO>>(CacheKey.Prefix.OrganizationUsers, x => new[] { CacheKey.AllDepartment, CacheKey.AllOrganise });
            // Person users depend on the organisation-user key of each user's own organisation (the
            // ShiYe unit itself for its staff); duplicates are kept when users share one.
            AddOrReplaceRelation<IList<UserDTO>>(CacheKey.Prefix.PersonUsers, x => x == null ? new List<string>() : x.Select(a => CacheKey.Prefix.OrganizationUsers + (a.SubordinateOrganiseId ?? a.OrganiseId)).ToList());
            // For a user of organisation 7 this yields the organisation-user prefix followed by
            // "7".
            AddOrReplaceRelation<UserDTO>(CacheKey.Prefix.UserByUserId, x => x == null ? (IList<string>)new List<string>() : new[] { CacheKey.Prefix.OrganizationUsers + (x.SubordinateOrganiseId ?? x.OrganiseId) });
            AddOrReplaceRelation<AccountDTO>(CacheKey.Prefix.AccountByAccountId, x => new[] { CacheKey.AllAccount });
            AddOrReplaceRelation<AccountDTO>(CacheKey.Prefix.AccountByIdcd, x => new[] { CacheKey.AllAccount });
            AddOrReplaceRelation<AccountDTO>(CacheKey.Prefix.AccountByLoginId, x => new[] { CacheKey.AllAccount });

            // A user's rights depend on that user's own by-id entry and on the shared
            // resource-purview list.
            AddOrReplaceRelation<User>(CacheKey.Prefix.UserAllRight, x => x == null ? (IList<string>)new List<string>() : new[] { CacheKey.Prefix.UserByUserId + x.Id, CacheKey.AllResourcePurview });
            AddOrReplaceRelation<Role>(CacheKey.Prefix.RoleAllRight, x => new[] { CacheKey.AllRole, CacheKey.AllResourcePurview });
        }


        /// <summary>
        /// A later call with the same key replaces the earlier function rather than adding a second
        /// one.
        /// </summary>
        public static void AddOrReplaceRelation<T>(string key, Func<T, IList<string>> func)
        {
            if (_regTable.ContainsKey(key))
            {
                _regTable[key] = func;
            }
            else
            {
                _regTable.Add(key, func);
            }
        }
        #endregion
    }
}
