using RENLAVIK.InfrastructureData.PartialInterface;

namespace RENLAVIK.InfrastructureData
{
    /// <summary>
    /// Organisations, departments and users in one service.
    /// </summary>
    public interface IOrganizationFullService : IOrganiseService, IDepartmentService, IUserService
    {
    }
}
