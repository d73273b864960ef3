/*
 * Converts Department entities into DepartmentDTOs and maps the department kind string onto
 * DepartmentKind; the conversion and the IsKind check both go through GetDepartmentKind, so an
 * unrecognised kind string makes either of them throw.
 */
using System;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Enums;
using TAP.Utility;

namespace RENLAVIK.InfrastructureData.Entity.Extensions
{
    public static class DepartmentExtension
    {
        internal static DepartmentDTO ConvertToDepartmentDTO(this Department data)
        {
            if (data == null)
            {
                return null;
            }
            var item = data.Copy<Department, DepartmentDTO>("Status");
            // Organise must be loaded here, because the organisation name and abbreviation are
            // read straight from it.
            item.OrganiseName = data.Organise.Name;
            item.OrganiseAbbr = data.Organise.Abbr;
            item.DepartmentName = data.Name;
            item.DepartmentCode = data.Code;
            // A null SuperId becomes an empty string, and an existing value is kept.
            if (item.SuperId == null)
            {
                item.SuperId = String.Empty;
            }
            item.DepartmentKind = GetDepartmentKind(item.DeptKind);
            item.Status = data.Status.ConvertToStatusEnum();
            return item;
        }

        public static DepartmentKind GetDepartmentKind(string kindString)
        {
            // Only the three listed strings are accepted, and null or any other text throws
            // ArgumentOutOfRangeException.
            switch (kindString)
            {
                case "业务部门":
                    return DepartmentKind.Bussness;
                case "领导部门":
                    return DepartmentKind.Leading;
                case "直属单位":
                    return DepartmentKind.Subordinate;
                default:
                    throw new ArgumentOutOfRangeException("kindString");
            }
        }

        internal static bool IsKind(this Department dept, DepartmentKind kind)
        {
            return GetDepartmentKind(dept.DeptKind) == kind;
        }
    }
}
