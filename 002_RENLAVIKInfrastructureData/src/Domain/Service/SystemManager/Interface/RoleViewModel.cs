/*
 * Plain property bags for role types, roles and user-role links. None implements IViewModel, so
 * ConvertViewModel cannot produce them and they are filled by assigning properties.
 */
using TAP.Utility;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    public class RoleTypeViewModel
    {
        public string Id { get; set; }
        public string Name { get; set; }
    }

    /// <summary>
    /// Carries both the ids and the display names for the organisation and the role type.
    /// </summary>
    public class RoleViewModel
    {
        public string Id { get; set; }
        public string RoleName { get; set; }
        public int OrderNo { get; set; }
        public string OrganiseId { get; set; }
        public string OrganiseName { get; set; }
        public string RoleTypeId { get; set; }
        public string RoleTypeName { get; set; }
        public string Remark { get; set; }
    }

    public class UserRoleViewModel
    {
        public string Id { get; set; }
        public string RoleId { get; set; }
        public string UserId { get; set; }
        public string UserName { get; set; }
        public string DepartmentName { get; set; }
        public string Duty { get; set; }
        public int OrderNo { get; set; }
    }
}
