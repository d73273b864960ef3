/*
 * Declares department data access: adding a department under an organisation, setting its leader
 * and creating a code for an organisation. SetDbContext returns an IDepartmentDao, so calls can be
 * chained.
 */
using System.Collections.Specialized;
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;

namespace RENLAVIK.InfrastructureData.Domain.Dao.Interface
{
    interface IDepartmentDao : IDbContextConsumer<IDepartmentDao>
    {
        string AddDepartment(string orgId, string deptName, string deptAbbr, string deptType, string deptCode, NameValueCollection extends = null);

        void SetLeader(string deptid, string personid);

        string CreateCode(string orgid);

    }
}
