/*
 * Encrypts values carried in URLs: text is Base64-encoded as UTF-8, encrypted, then Base64-encoded
 * again, and decryption undoes these steps in reverse order.
 */
using System;
using System.Text;
using TAP.Utility.Security;

namespace RENLAVIK.Web.SSO
{
    internal static class UrlEncryptHelper
    {
        public static string DecryptData(string data)
        {
            string decoded = Encoding.UTF8.GetString(Convert.FromBase64String(data));
            string descript;
            try
            {
                descript = Cryptography.DecryptData(decoded);
            }
            catch(Exception ex)
            {
                // Only a failure in the decryption step becomes a SignException; malformed Base64
                // in either decode throws FormatException instead.
                throw new SignException("无效签名", data, ex);
            }

            return Encoding.UTF8.GetString(Convert.FromBase64String(descript));
        }

        public static string EncryptData(string data)
        {
            // For example, "ab" becomes "YWI=" here, before encryption.
            string encoded = Convert.ToBase64String(Encoding.UTF8.GetBytes(data));
            string encrypt;
            try
            {
                encrypt = Cryptography.EncryptData(encoded);
            }
            catch(Exception ex)
            {
                throw new SignException("无效签名", data, ex);
            }

            return Convert.ToBase64String(Encoding.UTF8.GetBytes(encrypt));
        }
    }
}
