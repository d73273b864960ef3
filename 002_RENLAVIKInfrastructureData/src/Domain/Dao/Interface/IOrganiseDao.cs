/*
 * Declares organisation data access: adding an organisation within a district and creating a code
 * from a district code and an OrganiseNature, the 0-or-1 enum rather than the OrganizationNature
 * flags.
 */
using RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension;
using System.Collections.Specialized;
using RENLAVIK.InfrastructureData.Entity;
namespace RENLAVIK.InfrastructureData.Domain.Dao.Interface
{
    interface IOrganiseDao : IDbContextConsumer<IOrganiseDao>
    {
        string AddOrganise(string orgCode, string orgName, string orgAbbr, string orgNature, string districtCode,NameValueCollection extends=null);

        string CreateCode(string districtCode, OrganiseNature nature);
    }
}
