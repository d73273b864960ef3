/*
 * Static entry point for resolving services. Each call wraps the one process-wide Unity container,
 * so every resolve sees the same registrations.
 */
using TAP.Infrastructure.Dependency.Impl;

namespace TAP.Infrastructure.Dependency
{
    /// <summary>
    /// The process-wide container, built on first use.
    /// </summary>
    public static class DependencyContainerFactory
    {
        public static IDependencyContainer Container
        {
            // Makes a new wrapper each time, but all wrappers read one lazily built static
            // container, so the empty name changes nothing.
            get { return new UnityDependencyContainer(""); }
        }

        public static T Resolve<T>()
        {
            return Container.Resolve<T>();
        }

        public static T Resolve<T>(string name)
        {
            return Container.Resolve<T>(name);
        }
    }
}
