using System;

namespace TAP.Utility.Plus4MEF
{
    /// <summary>
    /// Marks a component: a class that carries it is found by the component discovery and
    /// registered under each interface it implements that carries the mark too.
    /// </summary>
    public interface ISoltetroComponent
    {
    }

    /// <summary>
    /// Registers the class under the given service type.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
    public class ExportServiceAttribute : Attribute
    {
        public ExportServiceAttribute(Type serviceType)
        {
            ServiceType = serviceType;
        }

        public Type ServiceType { get; private set; }
    }
}
