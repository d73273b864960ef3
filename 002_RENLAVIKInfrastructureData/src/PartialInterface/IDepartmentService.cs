/*
 * Declares read access to departments as DepartmentDTO. Departments can be fetched by id or ids,
 * per organisation filtered by DepartmentKind flags, or as children of a department, with level
 * defaulting to int.MaxValue.
 */
using System.Collections.Generic;
using RENLAVIK.InfrastructureData.Enums;
using Entity = RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.DTO;

namespace RENLAVIK.InfrastructureData.PartialInterface
{



    public interface IDepartmentService
    {
        DepartmentDTO GetDepartment(string id);

        IList<DepartmentDTO> GetDepartments(params string[] ids);

        IList<DepartmentDTO> GetOrganizationDepartments(string orgId, DepartmentKind deptKind, int level = int.MaxValue);

        IList<DepartmentDTO> GetChlidrenDepartments(string deptId,  int level = int.MaxValue);


    }
}
