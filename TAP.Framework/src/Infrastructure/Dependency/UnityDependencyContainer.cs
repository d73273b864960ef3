/*
 * Builds the process's single Unity container on first use and resolves services from it. Build
 * registers the framework's data, serialization and Redis services first. It then registers each
 * discovered component type under its service interfaces and exported contracts, both by type name
 * and as the default. Finally it adds the container extensions found among those types.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using TAP.Infrastructure.Caching;
using TAP.Infrastructure.Redis;
using TAP.Infrastructure.Data;
using TAP.Infrastructure.Serialization;
using TAP.Persistence;
using TAP.Utility;
using TAP.Utility.Plus4MEF;
using Unity;
using Unity.Extension;
using Unity.Lifetime;

namespace TAP.Infrastructure.Dependency.Impl
{
    /// <summary>
    /// IDependencyContainer on the one Unity container of the process. The name is that of the
    /// container asked for; all names share the process-wide one.
    /// </summary>
    public class UnityDependencyContainer : IDependencyContainer
    {
        /// <summary>
        /// Lazy runs Build only once, on the first access to Container, and is thread-safe by
        /// default; every later wrapper reuses the result.
        /// </summary>
        private static readonly Lazy<IUnityContainer> container = new Lazy<IUnityContainer>(Build);

        public UnityDependencyContainer(string name)
        {
            Name = name;
        }

        public string Name { get; private set; }

        public IUnityContainer Container
        {
            get { return container.Value; }
        }

        public T Resolve<T>()
        {
            return Container.Resolve<T>();
        }

        public T Resolve<T>(string name)
        {
            return Container.Resolve<T>(name);
        }

        public IEnumerable<T> ResolveAll<T>()
        {
            return Container.ResolveAll<T>();
        }

        /// <summary>
        /// The framework's own services first, then the discovered components, then the container
        /// extensions of the discovered assemblies, whose registrations override the others.
        /// </summary>
        private static IUnityContainer Build()
        {
            var unity = new UnityContainer();
            unity.RegisterInstance<IDependencyContainer>(new UnityDependencyContainer(""));
            unity.RegisterInstance<IEFContextFactory>(DbFactory.Instance);
            // PerResolveLifetimeManager gives one EfUnitOfWork per resolve, so the repositories
            // built within the same resolve share its context.
            unity.RegisterType<IUnitOfWork, EfUnitOfWork>(new PerResolveLifetimeManager());
            // Open generic mapping: for example, IRepository<User, int> resolves to
            // EfRepository<User, int>.
            unity.RegisterType(typeof(IRepository<,>), typeof(EfRepository<,>));
            unity.RegisterType<IObjectSerializer, JsonObjectSerializer>();
            // ContainerControlledLifetimeManager keeps a single factory instance, so its cached
            // Redis connection is shared.
            unity.RegisterType<IRedisConnectionMultiplexerFactory, RedisConnectionMultiplexerFactory>(new ContainerControlledLifetimeManager());

            var types = ComponentFactory.Types.ToList();
            foreach (var type in types)
            {
                // A type's services are the interfaces it implements that derive from
                // ISoltetroComponent, taken only when the type itself is a component. To these are
                // added the ServiceType of each ExportService attribute and each non-null Export
                // contract type. Distinct keeps one of each.
                var services = type.GetInterfaces()
                    .Where(i => i != typeof(ISoltetroComponent) && typeof(ISoltetroComponent).IsAssignableFrom(i) && typeof(ISoltetroComponent).IsAssignableFrom(type))
                    .Concat(type.GetCustomAttributes(typeof(ExportServiceAttribute), false).Cast<ExportServiceAttribute>().Select(a => a.ServiceType))
                    .Concat(type.GetCustomAttributes(typeof(ExportAttribute), false).Cast<ExportAttribute>().Where(a => a.ContractType != null).Select(a => a.ContractType))
                    .Distinct();
                foreach (var service in services)
                {
                    // The named registration lets ResolveAll return every implementation. The
                    // unnamed one makes the last type registered for a service its default. For
                    // example, with two IModelCreating types, Resolve<IModelCreating>() returns
                    // the later one.
                    unity.RegisterType(service, type, type.Name);
                    unity.RegisterType(service, type);
                }
            }
            foreach (var type in types.Where(t => typeof(UnityContainerExtension).IsAssignableFrom(t)))
            {
                // Instances are created even through a non-public constructor, and only after all
                // registrations above are in place.
                unity.AddExtension((UnityContainerExtension)Activator.CreateInstance(type, true));
            }
            return unity;
        }
    }
}
