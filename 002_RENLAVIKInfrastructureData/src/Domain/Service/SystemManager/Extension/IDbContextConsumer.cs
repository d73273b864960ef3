/*
 * Takes an IEfContext and returns a T; the out modifier makes T covariant.
 */
using TAP.Persistence;

namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension
{
    public interface IDbContextConsumer<out T>
    {
        T SetDbContext(IEfContext db);
    }
}
