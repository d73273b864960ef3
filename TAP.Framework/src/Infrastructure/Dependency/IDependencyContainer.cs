using System.Collections.Generic;

namespace TAP.Infrastructure.Dependency
{
    /// <summary>
    /// Resolves services from the process-wide container.
    /// </summary>
    public interface IDependencyContainer
    {
        T Resolve<T>();

        T Resolve<T>(string name);

        /// <summary>Every named registration of T.</summary>
        IEnumerable<T> ResolveAll<T>();
    }
}
