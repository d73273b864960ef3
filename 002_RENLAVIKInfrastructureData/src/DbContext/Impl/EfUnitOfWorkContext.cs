/*
 * Holds one EF context, made by the factory when the unit of work is built; Context then stays
 * fixed for that object's lifetime.
 */
using TAP.Infrastructure.Data;
using TAP.Persistence;

namespace RENLAVIK.InfrastructureData.DbContext.Impl
{
    internal class EfUnitOfWorkContext : IUnitOfWorkContext
    {
        #region Constructors

        public EfUnitOfWorkContext(IEFContextFactory factory)
        {
            Context = factory.CreateContext();
        }

        #endregion

        #region Properties

        public IEfContext Context { get; private set; }

        #endregion
    }
}
