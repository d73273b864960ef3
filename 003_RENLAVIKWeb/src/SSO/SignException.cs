/*
 * Raised when an SSO sign or URL cryptography step fails; EncryptData keeps the input that failed,
 * whether it was plain or encrypted.
 */
using System;

namespace RENLAVIK.Web.SSO
{
    /// <summary>
    /// SSO签名异常
    /// </summary>
    public class SignException : Exception
    {
        public SignException(string msg, string data, Exception ex)
            : base(msg, ex)
        {
            EncryptData = data;
        }

        /// <summary>
        /// 加密数据
        /// </summary>
        public string EncryptData { get; private set; }
    }
}
