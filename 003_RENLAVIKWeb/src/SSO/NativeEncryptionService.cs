/*
 * Passes data straight to the Cryptography helper in both directions, without the Base64 wrapping
 * that UrlEncryptHelper adds.
 */
using TAP.Utility.Security;

namespace RENLAVIK.Web.SSO
{
    /// <summary>
    /// 加解密系统
    /// </summary>
    public class NativeEncryptionService : IEncryptionService
    {
        public string DecryptData(string data)
        {
            return Cryptography.DecryptData(data);
        }

        public string EncryptData(string data)
        {
            return Cryptography.EncryptData(data);
        }
    }
}
