/*
 * Contract for controls that accept permission settings by key and value.
 */
namespace RENLAVIK.Web.Controls
{
    /// <summary>
    /// 设置权限
    /// </summary>
    public interface IWebControlPermissions
    {
        void SetPermission(string key, string value, string attribute = "");
    }
}
