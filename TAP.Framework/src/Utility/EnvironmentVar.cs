using System;
using System.Web;

namespace TAP.Utility
{
    /// <summary>
    /// Where the application lives: its virtual root on the web server and its folders on disk.
    /// Outside a web application the virtual root is "/" and both folders are the base directory.
    /// </summary>
    public static class EnvironmentVar
    {
        /// <summary>The application's virtual root, ending in "/", e.g. "/" or "/tap.mf/".</summary>
        public static string VirtualPath
        {
            get
            {
                var path = HttpRuntime.AppDomainAppVirtualPath ?? "/";
                return path.EndsWith("/") ? path : path + "/";
            }
        }

        /// <summary>The application's root folder.</summary>
        public static string ApplicationPath
        {
            get { return AppDomain.CurrentDomain.BaseDirectory; }
        }

        /// <summary>The folder holding the application's assemblies (bin of a web application).</summary>
        public static string ApplicationBin
        {
            get { return AppDomain.CurrentDomain.RelativeSearchPath ?? AppDomain.CurrentDomain.BaseDirectory; }
        }
    }
}
