/*
 * Builds organisation grades from the code dictionary entries of the type held in
 * OrganiseGradeCodeName, fetched through ICodeService. Both interface methods rebuild the full
 * list on every call.
 */
using System.Collections.Generic;
using System.Linq;
using RENLAVIK.InfrastructureData.DTO;
using RENLAVIK.InfrastructureData.Entity;
using RENLAVIK.InfrastructureData.PartialInterface;
using TAP.Infrastructure.Data;
using RENLAVIK.InfrastructureData.Enums;
using TAP.Persistence;
using TAP.Utility;

namespace RENLAVIK.InfrastructureData.Impl
{
    public class OrganiseGradeService : IOrganiseGradeService
    {
        private const string OrganiseGradeCodeName = "机构级别";
        private readonly ICodeService _codeService;

        public OrganiseGradeService(ICodeService codeService)
        {
            _codeService = codeService;
        }

        OrganiseGradeDTO IOrganiseGradeService.GetOrganiseGrade(string value)
        {
            // Returns null when no grade has that value, and the lowest-CodeOrder match when
            // several do.
            return GetAllOrganiseGrades().FirstOrDefault(x => x.Value == value);
        }

        IList<OrganiseGradeDTO> IOrganiseGradeService.GetOrganiseGrades()
        {
            return GetAllOrganiseGrades();
        }

        private List<OrganiseGradeDTO> GetAllOrganiseGrades()
        {
            // OrderNo and Level both take CodeOrder, and the list keeps the ascending CodeOrder
            // order that GetCodeItems returns.
            return _codeService.GetCodeItems(OrganiseGradeCodeName).Select(x =>
                new OrganiseGradeDTO
                {
                    Value = x.CodeValue,
                    OrderNo = x.CodeOrder,
                    Text = x.CodeName,
                    Level = x.CodeOrder
                }).ToList();
        }
    }
}
