/*
 * Shared string constants: the purview value that marks inheritance, host-type tags for resource
 * purview records, a code type name and a role name.
 */
namespace RENLAVIK.InfrastructureData
{
    public static class Constants
    {
        /// <summary>
        /// 继承
        /// </summary>
        public const string UserRoleInheritPurview = "Inherit";

        /// <summary>
        /// Casing differs between members: "ROLE" and "USER" are upper-case, while "Department" and
        /// "Organise" are not.
        /// </summary>
        public static class ResourcePurviewHostType
        {
            /// <summary>
            /// 角色
            /// </summary>
            public const string Role = "ROLE";

            /// <summary>
            /// 用户
            /// </summary>
            public const string User = "USER";

            /// <summary>
            /// 部门
            /// </summary>
            public const string Department = "Department";

            /// <summary>
            /// 组织机构
            /// </summary>
            public const string Organise = "Organise";
        }

        public static class CodeNames
        {
            public const string RoleType = "角色类别";
        }
        public const string RoleForAllOrganiseUsersRoleName = "机构内一般用户";
    }
}
