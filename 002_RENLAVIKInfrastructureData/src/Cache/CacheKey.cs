/*
 * Central catalogue of the fixed Redis key strings for platform caches, each shaped as
 * Platform/<service>/<name>. Top-level properties name whole-collection entries and end in a
 * double slash. The nested Prefix keys end in a single slash, so appending an identifier gives a
 * per-item key; for example Prefix.UserByUserId + "42" gives
 * "Platform/OrganizationService/User/UserId/42". Each getter returns a literal, so every process
 * sharing one Redis builds identical keys.
 */
namespace RENLAVIK.InfrastructureData.Cache
{
    public static class CacheKey
    {
        #region static keys

        /// <summary>
        /// Passed as a key to RedisL2WithDependencyCacheProvider, this entry's dependents list is
        /// stored under the key plus "/#dependencies", giving
        /// "Platform/ResourceRightService/AllResourcePurview///#dependencies".
        /// </summary>
        public static string AllResourcePurview
        {
            get { return "Platform/ResourceRightService/AllResourcePurview//"; }
        }

        public static string AllDistrict
        {
            get { return "Platform/DistrictService/AllDistrict//"; }
        }

        public static string AllDistrict4Business
        {
            get { return "Platform/DistrictService/AllDistrict4Business//"; }
        }

        public static string AllOrganise
        {
            get { return "Platform/OrganiseService/AllOrganise//"; }
        }
        public static string AllDepartment
        {
            get { return "Platform/DepartmentService/AllDepartment//"; }
        }
        public static string AllApplicationConfigs
        {
            get { return "Platform/ConfigService/ApplicationConfigs//"; }
        }
        public static string AllMenus
        {
            get { return "Platform/MenuService/AllMenus//"; }
        }
        public static string SsoMenus
        {
            get { return "Platform/MenuService/SsoMenus//"; }
        }

        /// <summary>
        /// Account缓存
        /// </summary>
        public static string AllAccount
        {
            // This key sits under the ResourceRightService path, while the per-account Prefix keys
            // sit under OrganizationService. Removing this key therefore cascades to those keys
            // only if they were written with it as a dependency.
            get { return "Platform/ResourceRightService/Account//"; }
        }

        //角色表
        public static string AllRole {
            get { return "Platform/ResourceRightService/Role//"; }
        }

        public static string CacheKeyMap
        {
            get { return "Platform/CacheService/CacheKeyMap//"; }
        }
        #endregion

        #region Prefix

        /// <summary>
        /// A Prefix value is not a key on its own and needs a lookup value appended. Two different
        /// ids give two separate entries, each with its own version and TTL.
        /// </summary>
        public static class Prefix
        {
            public static string Codes
            {
                get { return "Platform/ConfigService/Codes/"; }
            }

            public static string OrganizationUsers
            {
                get { return "Platform/OrganizationService/OrganizationUsers/"; }
            }

            public static string PersonUsers
            {
                get { return "Platform/OrganizationService/PersonUsers/"; }
            }

            public static string AccountByLoginId
            {
                get { return "Platform/OrganizationService/Account/LoginId/"; }
            }

            //Account表
            public static string AccountByAccountId { get { return "Platform/OrganizationService/Account/AccountId/"; } }

            public static string AccountByIdcd { get { return "Platform/OrganizationService/Account/Idcd/"; } }

            //用户表
            public static string UserByUserId { get { return "Platform/OrganizationService/User/UserId/"; } }

            /// <summary>
            /// 用户权限缓存
            /// </summary>
            public static string UserAllRight
            {
                get { return "Platform/ResourceRightService/UserAllRight/"; }
            }

            /// <summary>
            /// 角色权限缓存
            /// </summary>
            public static string RoleAllRight
            {
                get { return "Platform/ResourceRightService/RoleAllRight/"; }
            }
        }
        #endregion
    }
}
