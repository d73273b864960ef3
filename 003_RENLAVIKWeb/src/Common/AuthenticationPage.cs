/*
 * Derives from ThemePage and adds no members of its own.
 */
using System.Web.UI;

namespace RENLAVIK.Web.Common
{
    public class AuthenticationPage : ThemePage
    {
    }
}
