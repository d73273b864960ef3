/*
 * Kinds of web resource: JavaScript or CSS.
 */
namespace RENLAVIK.Web.Controls
{
    public enum EnumResourceType
    {
        JavaScript, Css
    }
}
