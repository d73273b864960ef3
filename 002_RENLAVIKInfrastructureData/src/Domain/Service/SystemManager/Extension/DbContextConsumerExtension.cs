/*
 * Binds an EF context to a context consumer. One overload resolves the consumer from the
 * dependency container and the other uses the instance passed in; both return whatever
 * SetDbContext returns.
 */
namespace RENLAVIK.InfrastructureData.Domain.Service.SystemManager.Extension
{
    using TAP.Persistence;
    using TAP.Infrastructure.Dependency;

    internal static class DbContextConsumerExtension
    {
        public static T For<T>(this IEfContext db) where T : IDbContextConsumer<T>
        {
            return DependencyContainerFactory.Resolve<T>().SetDbContext(db);
        }

        public static T For<T>(this IEfContext db, T instance) where T : IDbContextConsumer<T>
        {
            return instance.SetDbContext(db);
        }
    }
}
