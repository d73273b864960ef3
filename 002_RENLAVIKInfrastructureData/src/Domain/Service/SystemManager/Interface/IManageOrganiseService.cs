/*
 * Declares organisation management: single, all, child, descendant and root lookups, lookup by
 * district code, and add, modify and delete from row data, with ordering through
 * ISaveItemOrderService.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using RENLAVIK.InfrastructureData.DTO;
using TAP.Utility.Plus4MEF;
using RENLAVIK.InfrastructureData.Enums;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Interface
{
    public interface IManageOrganiseService : ISaveItemOrderService, ISoltetroComponent
    {
        OrganiseViewModel GetOrganise(string orgId);

        IList<OrganiseViewModel> GetAllOrganises();

        /// <summary>
        /// superid defaults to the string "0", not null.
        /// </summary>
        IList<OrganiseViewModel> GetChildrenOrganise(string superid = "0");

        string AddOrganise(NameValueCollection rowData);

        string ModifyOrganise(NameValueCollection rowData);

        void DeleteOrganise(string id);

        IList<OrganiseViewModel> GetDescendantOrganise(string id, bool includeSeft);

        OrganiseViewModel GetRootOrganise();

        /// <summary>
        /// Takes a district code, not a district id.
        /// </summary>
        IList<OrganiseViewModel> GetOrganiseWithDistrictCode(string districtCode);
    }
}
