using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using System.Reflection;
using TAP.Utility.Plus4MEF;

namespace TAP.Utility
{
    /// <summary>
    /// Discovers components in the assemblies built on this framework: those loaded and those in
    /// the application's bin folder. A component is a class marked ISoltetroComponent, one with
    /// ExportService, or a MEF export.
    /// </summary>
    public static class ComponentFactory
    {
        private static readonly Lazy<Assembly[]> assemblies = new Lazy<Assembly[]>(FindAssemblies);

        private static readonly Lazy<CompositionContainer> mef = new Lazy<CompositionContainer>(() =>
            new CompositionContainer(new AggregateCatalog(Assemblies.Select(a => new AssemblyCatalog(a)))));

        /// <summary>The assemblies that reference this framework.</summary>
        private static IEnumerable<Assembly> Assemblies
        {
            get { return assemblies.Value; }
        }

        /// <summary>The concrete classes of those assemblies.</summary>
        public static IEnumerable<Type> Types
        {
            get { return Assemblies.SelectMany(LoadableTypes).Where(t => t.IsClass && !t.IsAbstract && !t.IsGenericTypeDefinition); }
        }

        /// <summary>The MEF container over those assemblies.</summary>
        private static CompositionContainer Container
        {
            get { return mef.Value; }
        }

        /// <summary>The component implementing T whose class has the given name.</summary>
        public static T Get<T>(string name)
        {
            var type = Types.FirstOrDefault(t => typeof(T).IsAssignableFrom(t) && (t.Name == name || t.FullName == name));
            if (type == null)
            {
                throw new InvalidOperationException(string.Format("No component {0} implements {1}", name, typeof(T).FullName));
            }
            return (T)Activator.CreateInstance(type, true);
        }

        /// <summary>
        /// One instance of every marked component implementing T, and every MEF export of T.
        /// </summary>
        public static IList<T> GetAll<T>()
        {
            var exported = Container.GetExportedValues<T>().ToList();
            var marked = Types.Where(t => typeof(T).IsAssignableFrom(t) && typeof(ISoltetroComponent).IsAssignableFrom(t)
                                          && exported.All(e => e.GetType() != t))
                .Select(t => (T)Activator.CreateInstance(t, true));
            return exported.Concat(marked).ToList();
        }

        private static Assembly[] FindAssemblies()
        {
            var self = typeof(ComponentFactory).Assembly;
            var bin = AppDomain.CurrentDomain.RelativeSearchPath ?? AppDomain.CurrentDomain.BaseDirectory;
            foreach (var file in Directory.GetFiles(bin, "*.dll"))
            {
                try
                {
                    var name = AssemblyName.GetAssemblyName(file);
                    if (AppDomain.CurrentDomain.GetAssemblies().All(a => a.GetName().Name != name.Name))
                    {
                        Assembly.Load(name);
                    }
                }
                catch (BadImageFormatException)
                {
                    // a native library
                }
            }
            return AppDomain.CurrentDomain.GetAssemblies()
                .Where(a => !a.IsDynamic && (a == self || a.GetReferencedAssemblies().Any(r => r.Name == self.GetName().Name)))
                .ToArray();
        }

        private static IEnumerable<Type> LoadableTypes(Assembly assembly)
        {
            try
            {
                return assembly.GetTypes();
            }
            catch (ReflectionTypeLoadException e)
            {
                return e.Types.Where(t => t != null);
            }
        }
    }
}
