/*
 * Converts Role entities into RoleDTO and RoleViewModel and classifies roles by RoleTypeId, Id and
 * OrganiseId. A RoleTypeId of -1 marks a flow role; the system and global checks exclude those,
 * split the remaining roles at Id 100 and, for global roles, also require no organisation.
 */
using RENLAVIK.InfrastructureData.DTO;
using TAP.Utility;
using RENLAVIK.InfrastructureData.Extension;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface;

namespace RENLAVIK.InfrastructureData.Entity.Extensions
{
    /// <summary>
    /// 角色拓展类
    /// </summary>
    static internal class RoleExtension
    {
        public static RoleDTO ConvertToRoleItem(this Role data, OrganiseDTO org)
        {
            if (data == null)
            {
                return null;
            }
            RoleDTO item = data.Copy<Role, RoleDTO>("Id", "RoleTypeId");
            item.Id = data.Id.ToString();
            // A null RoleTypeId becomes an empty string rather than null.
            item.RoleTypeId = (data.RoleTypeId == null) ? string.Empty : data.RoleTypeId.ToString();
            // Organisation fields come from the passed DTO, not from the role, and stay unset when
            // it is null.
            if (org != null)
            {
                item.OrganiseId = org.Id;
                item.OrganiseName = org.OrganiseName;
                item.OrganiseAbbr = org.Abbr;
                item.OrganiseGrade = org.Grade;
            }
            return item;
        }
        
        public static RoleViewModel ConvertToRoleViewModel(this Role data)
        {
            if (data == null)
            {
                return null;
            }
            RoleViewModel item = data.Copy<Role, RoleViewModel>("Id", "RoleTypeId");
            item.Id = data.Id.ToString();
            // A null RoleTypeId leaves the view model's RoleTypeId untouched.
            if (data.RoleTypeId != null)
            {
                item.RoleTypeId = data.RoleTypeId.Value.ToString();
            }
            if (data.Organise != null)
            {
                item.OrganiseName = data.Organise.Name;
            }
            return item;
        }

        /// <summary>
        /// 判断该角色是否是系统角色
        /// 只要是Id小于100的非流程角色都是系统角色
        /// </summary>
        /// <param name="role"></param>
        /// <returns></returns>
        public static bool IsSystemRole(this Role role)
        {
            // A null RoleTypeId is not equal to -1, so a role with Id 5 and no type counts as a
            // system role.
            return role.Id < 100 && role.RoleTypeId != -1;
        }

        /// <summary>
        /// 测试当前角色是否是全局角色
        /// </summary>
        /// <param name="role"></param>
        /// <returns></returns>
        public static bool IsGlobalRole(this Role role)
        {
            // OrganiseId "0" is treated like null, so a role with Id 150, RoleTypeId 2 and
            // OrganiseId "0" is global.
            return role.RoleTypeId != -1 && role.Id > 99 && ((role.OrganiseId == null) || (role.OrganiseId == "0"));
        }
        
        /// <summary>
        /// 判断该角色是否是流程角色
        /// </summary>
        /// <param name="role"></param>
        /// <returns></returns>
        public static bool IsFlowRole(this Role role)
        {
            return role.RoleTypeId == -1;
        }
        
        /// <summary>
        /// 判断是否不是流程角色
        /// </summary>
        /// <param name="role"></param>
        /// <returns></returns>
        public static bool IsNotFlowRole(this Role role)
        {
            return role.RoleTypeId != -1;
        }
    }
}
