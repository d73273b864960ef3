/*
 * What SessionHelp sign-in reports back to web callers.
 */
namespace RENLAVIK.Web.Enums
{
    public enum SignInResult
    {
        Success,
        NeedChangePassword,
    }
}
