/*
 * Marks a failed sign-in; SessionCenter.SignIn wraps every login error in one of these.
 */
using System;
using TAP.Utility.Exceptions;

namespace RENLAVIK.Web.Common
{
    internal class LoginException : Exception
    {
        public LoginException(string msg)
            : base(msg)
        {

        }
        public LoginException(string msg, Exception innerException)
            : base(msg, innerException)
        {
        }
    }
}
