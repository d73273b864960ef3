/*
 * Internal contract exposing the IEfContext a unit of work runs against.
 */
using TAP.Persistence;

namespace RENLAVIK.InfrastructureData.DbContext
{
    internal interface IUnitOfWorkContext
    {
        IEfContext Context { get; }
    }
}
