/*
 * AppendFormat that runs only when the caller is compiled with DEBUG defined; in other builds the
 * calls are dropped entirely.
 */
using System.Diagnostics;
using System.Text;

namespace RENLAVIK.Web
{
    internal static class StringBuildExtensions
    {
        [Conditional("DEBUG")]
        public static void AppendDebugFormat(this StringBuilder builder, string format, params object[] args)
        {
            builder.AppendFormat(format, args);
        }
    }
}
